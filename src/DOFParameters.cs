/*
 * Serializable group of depth-tint settings that Unity stores inside whatever component holds it.
 * The NaughtyAttributes ShowIf checks hide every field after zColor while zColor holds its zero
 * enum value.
 */
using NaughtyAttributes;
using UnityEngine;

[System.Serializable]
public class DOFParameters
{
    [SerializeField] public UltimateUniversalMaterialParameters.Status zColor;
    bool ZColorEnabled => zColor != 0;
    
    [ShowIf(nameof(ZColorEnabled))] 
    [SerializeField] public float camZ;
    
    /// <summary>
    /// Range limits only the inspector slider to -100..1000. Values assigned from code are not
    /// clamped.
    /// </summary>
    [ShowIf(nameof(ZColorEnabled))] 
    [SerializeField, Range(-100, 1000)] public float fadeLengthFront;
    
    [ShowIf(nameof(ZColorEnabled))] 
    [SerializeField, Range(-100, 1000)] public float fadeLengthBack;
    
    [ShowIf(nameof(ZColorEnabled))] 
    [SerializeField] public Color colorDistanceDecayFront;
    
    [ShowIf(nameof(ZColorEnabled))] 
    [SerializeField] public Color colorDistanceDecayBack;
}
