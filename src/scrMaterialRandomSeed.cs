/*
 * Draws one random float between the slider's two ends in Start and sets it on this sprite's own
 * material instance under paramName.
 */
using UnityEngine;

#pragma warning disable 0649
public class scrMaterialRandomSeed : MonoBehaviour
{
    [NaughtyAttributes.MinMaxSlider(0, 100)][SerializeField] private Vector2 randomSeed;
    [SerializeField] private string paramName;

    void Start()
    {
        var seed = Random.Range(randomSeed.x, randomSeed.y);
        GetComponent<SpriteRenderer>().material.SetFloat(paramName, seed);
    }

    void OnDestroy()
    {
        // The instance goes with the object.
        Destroy(GetComponent<SpriteRenderer>().material);
    }
}
