/*
 * Serializable pair of a screenTexture Status switch and a clipThreshold held to 0..1 by its
 * inspector slider.
 */
using UnityEngine;

[System.Serializable]
public class OtherParameters
{    
    [SerializeField] public UltimateUniversalMaterialParameters.Status screenTexture;
    
    [SerializeField, Range(0f, 1f)] public float clipThreshold;
}
