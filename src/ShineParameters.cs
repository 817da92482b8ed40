/*
 * Serializable shine settings. The shine field itself carries a ShowIf on the name IsAdditive, and
 * every field after it is hidden while shine holds its zero enum value.
 */
using NaughtyAttributes;
using UnityEngine;

[System.Serializable]
public class ShineParameters
{
    [ShowIf("IsAdditive"), SerializeField] 
    public UltimateUniversalMaterialParameters.ShineMode shine;
    
    bool ShineEnabled => shine != 0;
    
    [ShowIf(nameof(ShineEnabled)), SerializeField] 
    public float shineSpeed;
    
    [ShowIf(nameof(ShineEnabled)), SerializeField] 
    public float shineRandomSeed;
    
    [ShowIf(nameof(ShineEnabled)), SerializeField] 
    public float shineX;
    
    [ShowIf(nameof(ShineEnabled)), SerializeField] 
    public float shineY;
    
    [ShowIf(nameof(ShineEnabled)), SerializeField] 
    public Texture shineRadial;
    
    [ShowIf(nameof(ShineEnabled)), SerializeField] 
    public float shineNoiseContrast;
    
    [ShowIf(nameof(ShineEnabled)), SerializeField] 
    public float radShineModSpd;
    
    /// <summary>
    /// The spot size slider starts at 0.1 rather than 0, so the inspector cannot set it to zero,
    /// though code still can.
    /// </summary>
    [SerializeField, Range(0.1f, 1), ShowIf(nameof(ShineEnabled))] 
    public float shineSpotsSize;
    
    [ShowIf(nameof(ShineEnabled)), SerializeField] 
    public Color shineColor;
}
