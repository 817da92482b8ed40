/*
 * Serializable wind settings. wind selects a direction and also acts as the switch: ShowIf hides
 * every later field while it holds its zero enum value.
 */
using NaughtyAttributes;
using UnityEngine;

[System.Serializable]
public class WindParameters {
    [SerializeField] public UltimateUniversalMaterialParameters.WindDirection wind;
    bool WindEnabled => wind != 0;
    [ShowIf(nameof(WindEnabled)), SerializeField] public MaterialManager.ObjectSize objectSize;
    
    [ShowIf(nameof(WindEnabled)), SerializeField] 
    public UltimateUniversalMaterialParameters.Position windPosition;
    
    [ShowIf(nameof(WindEnabled)), SerializeField] 
    public float windRandomSeed;
    
    [SerializeField, Range(-5f, 5f), ShowIf(nameof(WindEnabled))] 
    public float windSpeedX;
    
    [SerializeField, Range(-5f, 5f), ShowIf(nameof(WindEnabled))] 
    public float windSpeedY;
    
    /// <summary>
    /// The sliders limit inspector edits only: speeds -5..5, maximum deformation 0..20, scale
    /// 0.01..2 (so it cannot reach zero there) and mask power 0..10.
    /// </summary>
    [SerializeField, Range(0, 20f), ShowIf(nameof(WindEnabled))] 
    public float windMaxDeformation;
    
    [SerializeField, Range(0.01f, 2f), ShowIf(nameof(WindEnabled))] 
    public float windScale;
    
    [ShowIf(nameof(WindEnabled)), SerializeField] 
    public UltimateUniversalMaterialParameters.WindMask mask;
    
    [SerializeField, Range(0f, 10f), ShowIf(nameof(WindEnabled))] 
    public float maskPower;
    
    /// <summary>
    /// The two mask inversions are Status switches, one per axis.
    /// </summary>
    [ShowIf(nameof(WindEnabled)), SerializeField] 
    public UltimateUniversalMaterialParameters.Status maskInvertX;
    
    [ShowIf(nameof(WindEnabled)), SerializeField] 
    public UltimateUniversalMaterialParameters.Status maskInvertY;
    
    [ShowIf(nameof(WindEnabled)), SerializeField] 
    public float timeA;
}
