/*
 * Plays a flipbook material at random intervals: the Start coroutine resets the shader's _TimeVar
 * to 0, waits a random delay from randomDelay, then raises trigger for one full cycle, during
 * which Update adds elapsed time to _TimeVar each frame.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

public class scrShaderFlipbookParameters : MonoBehaviour
{
    [SerializeField] [MinMaxSlider(-200f, 200f)] private Vector2 randomDelay;
    private MaterialPropertyBlock properties;
    private SpriteRenderer spriteRenderer;

    private float timeCycle;
    private bool trigger;

    // Start is called before the first frame update
    private IEnumerator Start()
    {
        properties = new MaterialPropertyBlock();
        spriteRenderer = GetComponent<SpriteRenderer>();

        spriteRenderer.GetPropertyBlock(properties);
        // Cell count over frame rate gives one pass in seconds; e.g. 4 columns and 4 rows at 8 FPS
        // gives 2 s. The float cast keeps the division fractional.
        timeCycle = (float) spriteRenderer.sharedMaterial.GetInt("_Cols") *
                    spriteRenderer.sharedMaterial.GetInt("_Rows") / spriteRenderer.sharedMaterial.GetInt("_AnimFPS");

        while (true)
        {
            properties.SetFloat("_TimeVar", 0);
            spriteRenderer.SetPropertyBlock(properties);
            trigger = false;
            yield return new WaitForSeconds(Random.Range(randomDelay.x, randomDelay.y));
            trigger = true;
            yield return new WaitForSeconds(timeCycle);
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (trigger)
        {
            var value = properties.GetFloat("_TimeVar");
            value += Time.deltaTime;
            properties.SetFloat("_TimeVar", value);
            spriteRenderer.SetPropertyBlock(properties);
        }
    }
}
