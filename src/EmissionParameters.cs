/*
 * Serializable emission settings with no ShowIf gating, so every field stays visible whatever
 * emmisiveMask holds.
 */
using UnityEngine;

[System.Serializable]
public class EmissionParameters
{
    [SerializeField] public UltimateUniversalMaterialParameters.EmissiveMode emmisiveMask;
    [SerializeField] public Texture emmisiveTex;
    [SerializeField] public Texture emmissiveMaskTex;
    [SerializeField] public Color emmColor;
    /// <summary>
    /// The intensity slider runs 0..30, enforced by the inspector only.
    /// </summary>
    [SerializeField, Range(0, 30)] public float emmisionIntensity;

    [SerializeField] public float emmissiveScale;
    /// <summary>
    /// The center X and Y sliders are 0..1, as are the wave delay, noise side lerp and noise
    /// intensity sliders below. None of them is clamped when set from code.
    /// </summary>
    [SerializeField, Range(0f, 1f)] public float emmisiveCenterX;
    [SerializeField, Range(0f, 1f)] public float emmisiveCenterY;

    [SerializeField] public float emmisiveWaveSpeed;
    [SerializeField, Range(0f, 1f)] public float emmisiveWaveDelay;
    
    [SerializeField] public float emissiveMainMaskSize;
    [SerializeField] public Vector2 emissiveNoiseDir;
    [SerializeField] public float emissiveNoiseSize;
    [SerializeField, Range(0f, 1f)] public float emissiveNoiseSideLerp;
    [SerializeField] public float emissiveNoiseContrast;

    [SerializeField, Range(0f, 1f)] public float emissiveNoiseIntensity;
    [SerializeField] public UltimateUniversalMaterialParameters.Position emissivePosition;
    [SerializeField] public Vector2 emissiveSize;
    [SerializeField] public Vector2 emissiveOffset;
}
