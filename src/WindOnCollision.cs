/*
 * A player contact replays a wind gust on an AmplifyMaterialParameters component. Awake caches
 * components from this object and Start fits the trigger. Each player entry restarts the Move
 * coroutine, which writes TimeA and calls ApplyProperties on every frame of the ramp.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Sizes a trigger to the sprite, then ramps the material's TimeA up by windTimeModAddition and back
/// when the player enters it.
/// </summary>
public class WindOnCollision : MonoBehaviour
{
    private SpriteRenderer _spriteRenderer;
    private BoxCollider2D _boxCollider2D;
    private AmplifyMaterialParameters _materialParameters;
    [SerializeField] private float windTimeModAddition = 1f;
    /// <summary>
    /// _values marks that _initTimeMod has been captured. It stays true afterwards, so the base is
    /// read only on the first gust.
    /// </summary>
    private bool _values;
    private float _initTimeMod;


    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _boxCollider2D = GetComponent<BoxCollider2D>();
        _materialParameters = _spriteRenderer.GetComponent<AmplifyMaterialParameters>();
    }

    private void Start()
    {
        // BoxCollider2D size and offset are in this object's local space, while Renderer.bounds is
        // in world space, so the bounds go through InverseTransformBounds first.
        Bounds rendererBounds = _spriteRenderer.transform.InverseTransformBounds(_spriteRenderer.bounds);

        _boxCollider2D.size = rendererBounds.size;
        _boxCollider2D.offset = rendererBounds.center;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            // Stopping the running gust before starting a new one means a re-entry jumps TimeA
            // back to the base and ramps from there.
            StopAllCoroutines();
            StartCoroutine(Move());
        }
    }

    private IEnumerator Move()
    {
        if (!_values)
        {
            _values = true;
            // Capturing once matters: without it, a restart mid-gust would record the raised TimeA
            // as the new base and the value would creep upward.
            _initTimeMod= _materialParameters.TimeA;
        }

        float finalTimeMod = _initTimeMod + windTimeModAddition;

        // i gains deltaTime / 0.5 per frame, so each ramp takes about half a second. Example: with
        // base 2 and addition 1, TimeA climbs from 2 to 3, holds for 0.1 s, falls back and holds
        // again.
        for (float i = 0; i <= 1; i += Time.deltaTime / 0.5f)
        {
            _materialParameters.TimeA = Mathf.Lerp(_initTimeMod, finalTimeMod, i);
            _materialParameters.ApplyProperties();
            yield return null;
        }

        yield return new WaitForSeconds(0.1f);

        for (float i = 0; i <= 1; i += Time.deltaTime / 0.5f)
        {
            _materialParameters.TimeA = Mathf.Lerp(finalTimeMod, _initTimeMod , i);
            _materialParameters.ApplyProperties();
            yield return null;
        }

        yield return new WaitForSeconds(0.1f);
        // The last loop step can stop short of i = 1, so TimeA is set to the base exactly at the
        // end.
        _materialParameters.TimeA = _initTimeMod;
        _materialParameters.ApplyProperties();
    }
}
