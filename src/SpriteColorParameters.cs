/*
 * Serializable color adjustments: hue, saturation and value offsets on -1..1 sliders, tint and fog
 * colors, an HDR slider from -2 to 4, and a caustics switch with its color. No field is hidden by
 * a condition.
 */
using UnityEngine;

[System.Serializable]
public class SpriteColorParameters
{
    [SerializeField, Range(-1f, 1f)] public float hue;
    [SerializeField, Range(-1f, 1f)] public float saturation;
    [SerializeField, Range(-1f, 1f)] public float value;
    
    [SerializeField] public Color tint;
    [SerializeField] public Color fog;
    
    [SerializeField, Range(-2f, 4f)] public float HDR;
    
    [SerializeField] public UltimateUniversalMaterialParameters.Status caustics;
    [SerializeField] public Color causticsColor;
}
