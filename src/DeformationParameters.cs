/*
 * Serializable noise and Voronoi deformation settings. deformation is the switch, and ShowIf hides
 * the remaining fields while it equals the enum's zero value.
 */
using NaughtyAttributes;
using UnityEngine;

[System.Serializable]
public class DeformationParameters
{
    [SerializeField] public UltimateUniversalMaterialParameters.DeformationTypes deformation;
    bool DeformationEnabled => deformation != 0;
    
    [ShowIf(nameof(DeformationEnabled)), SerializeField] 
    public UltimateUniversalMaterialParameters.Position deformationPosition;
    
    [ShowIf(nameof(DeformationEnabled)), SerializeField] 
    public float xDeformationScroll;
    
    [ShowIf(nameof(DeformationEnabled)), SerializeField] 
    public float yDeformationScroll;
    
    [ShowIf(nameof(DeformationEnabled)), SerializeField] 
    public float distortionScale;
    
    /// <summary>
    /// The narrow 0..0.02 slider ranges on brightness and intensity limit inspector edits only, not
    /// values set from code.
    /// </summary>
    [SerializeField, Range(0f, 0.02f), ShowIf(nameof(DeformationEnabled))] 
    public float noiseDeformationBrightness;
    
    [ShowIf(nameof(DeformationEnabled)), SerializeField] 
    public float voronoiAngle;
    
    /// <summary>
    /// The voronoiContrast slider spans -1..1, so it can go negative in the inspector. The
    /// voronoiBrightness slider below spans 0..2.
    /// </summary>
    [SerializeField, Range(-1f, 1f), ShowIf(nameof(DeformationEnabled))] 
    public float voronoiContrast;
    
    [SerializeField, Range(0f, 2), ShowIf(nameof(DeformationEnabled))] 
    public float voronoiBrightness;
    
    [SerializeField, Range(0f, 0.02f), ShowIf(nameof(DeformationEnabled))] 
    public float voronoiIntensity;
    
}
