/*
 * Serializable settings for two decal layers that share one decalColor. decalsActive acts as the
 * switch: while it holds its zero enum value, ShowIf hides every other field, though hidden fields
 * keep their serialized values. The two slots sit under the two Header labels and carry matching
 * fields with suffixes 1 and 2, so a change to one slot usually needs the mirrored change in the
 * other.
 */
using NaughtyAttributes;
using UnityEngine;

[System.Serializable]
public class DecalsParameters
{
    [SerializeField] public UltimateUniversalMaterialParameters.Status decalsActive;
    /// <summary>
    /// The enum is compared with the literal 0, so whichever Status member has value zero counts as
    /// off.
    /// </summary>
    bool DecalsEnabled => decalsActive != 0;
    
    [ShowIf(nameof(DecalsEnabled))] 
    [SerializeField] public Color decalColor;
    
    [Header("Decal 01")]
    [ShowIf(nameof(DecalsEnabled))]
    [SerializeField] public Texture decal01;
    
    [ShowIf(nameof(DecalsEnabled))]
    [SerializeField] public UltimateUniversalMaterialParameters.DecalMode decal1Mode;
    
    [ShowIf(nameof(DecalsEnabled))] 
    [SerializeField] public UltimateUniversalMaterialParameters.Position decal1Position;
    
    /// <summary>
    /// The alpha slider runs 0..1 in the inspector only.
    /// </summary>
    [ShowIf(nameof(DecalsEnabled))] 
    [SerializeField, Range(0f, 1f)] public float decal1Alpha;
    
    [ShowIf(nameof(DecalsEnabled))] 
    [SerializeField] public Vector2 decal1size;
    
    [ShowIf(nameof(DecalsEnabled))] 
    [SerializeField] public Vector2 decal1position;
    
    [ShowIf(nameof(DecalsEnabled))] 
    [SerializeField] public Vector2 decal1RotationCenter;

    /// <summary>
    /// The rotation slider is limited to 0..360 in the inspector, but code can still write any
    /// angle.
    /// </summary>
    [ShowIf(nameof(DecalsEnabled))] 
    [SerializeField, Range(0f, 360f)] public float decal1rotation;
    
    [ShowIf(nameof(DecalsEnabled))] 
    [SerializeField] public float decal1RotationSpeed;
    
    [ShowIf(nameof(DecalsEnabled))] 
    [SerializeField] public float decal1ScrollSpdMod;
    
    [Header("Decal 02")]
    [ShowIf(nameof(DecalsEnabled)), OnValueChanged("ApplyProperties")]
    [SerializeField] public Texture decal02;
    
    [ShowIf(nameof(DecalsEnabled)), SerializeField] 
    public UltimateUniversalMaterialParameters.DecalMode decal2Mode;
    
    [ShowIf(nameof(DecalsEnabled))] 
    [SerializeField] public UltimateUniversalMaterialParameters.Position decal2Position;
    
    [ShowIf(nameof(DecalsEnabled))] 
    [SerializeField, Range(0f, 1f)] public float decal2Alpha;
    
    [ShowIf(nameof(DecalsEnabled))] 
    [SerializeField] public Vector2 decal2size;
    
    [ShowIf(nameof(DecalsEnabled))] 
    [SerializeField] public Vector2 decal2position;
    
    [ShowIf(nameof(DecalsEnabled))] 
    [SerializeField] public Vector2 decal2RotationCenter;

    [ShowIf(nameof(DecalsEnabled))] 
    [SerializeField, Range(0f, 360f)] public float decal2rotation;
    
    [ShowIf(nameof(DecalsEnabled))] 
    [SerializeField] public float decal2RotationSpeed;
    
    [ShowIf(nameof(DecalsEnabled))] 
    [SerializeField] public float decal2ScrollSpdMod;
}
