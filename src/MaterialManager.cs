/*
 * Holds one shared set of depth-of-field colour-fade settings and wind settings, and pushes them
 * into material parameter components. Wind values come in two sets, small and big, and the set
 * used depends on each material's ObjectSize. Awake either registers this component as Instance
 * or, during play, copies its serialized values onto the MaterialManager on the GameManager's
 * object. That lets each scene's copy carry its own values into the persistent one. The inspector
 * button applies the current values to every UltimateUniversalMaterialParameters in the loaded
 * scenes. Callers can also pass a single material to one of the three ApplySettings overloads.
 */
using MoreMountains.CorgiEngine;
using NaughtyAttributes;
using UnityEngine;

[ExecuteAlways]
public class MaterialManager : MonoBehaviour
{
    #region DOF

    /// <summary>
    /// Only On counts as enabled; any other Status value hides the fields below in the inspector.
    /// </summary>
    [SerializeField][BoxGroup("DoF")] private UltimateUniversalMaterialParameters.Status zColor;    
    /// <summary>
    /// Copied unchanged into each material's CamZ and fade lengths; nothing here checks their range
    /// or their order.
    /// </summary>
    [SerializeField][BoxGroup("DoF")][ShowIf(nameof(ZColorEnabled))] private float camZ, fadeLengthFront, fadeLengthBack;
    [SerializeField][BoxGroup("DoF")][ShowIf(nameof(ZColorEnabled))] private Color colorDistanceDecayFront, colorDistanceDecayBack;
    /// <summary>
    /// Referenced by name from the ShowIf attributes, so renaming it must keep nameof in step.
    /// </summary>
    public bool ZColorEnabled => zColor == UltimateUniversalMaterialParameters.Status.On;
        
    public float CamZ { get => camZ; set => camZ = value; }
    public float FadeLengthFront { get => fadeLengthFront; set => fadeLengthFront = value; }
    public float FadeLengthBack { get => fadeLengthBack; set => fadeLengthBack = value; }

    #endregion
    
    #region Small Objects

    [Header("Small Objects")]
    [SerializeField][BoxGroup("Wind")][ShowIf(nameof(enableWind))] private UltimateUniversalMaterialParameters.WindDirection smallWindDirection;
    [SerializeField][BoxGroup("Wind")][ShowIf(nameof(enableWind))] private float smallWindSpeedX, smallWindSpeedY, smallWindMaxDeformation, smallWindScale;
    
    /// <summary>
    /// The mask fields are read only by the UltimateUniversalMaterialParameters overload; the two
    /// Amplify overloads never touch them.
    /// </summary>
    [SerializeField][BoxGroup("Wind")][ShowIf(nameof(enableWind))] public UltimateUniversalMaterialParameters.WindMask smallMask;
    [SerializeField][BoxGroup("Wind")][ShowIf(nameof(enableWind))][Range(0,10)] public float smallMaskPower;
    [SerializeField][BoxGroup("Wind")][ShowIf(nameof(enableWind))] public UltimateUniversalMaterialParameters.Status smallMaskInvertX;
    [SerializeField][BoxGroup("Wind")][ShowIf(nameof(enableWind))] public UltimateUniversalMaterialParameters.Status smallMaskInvertY;

    #endregion

    #region Big Objects
    
    [Header("Big Objects")]
    [SerializeField][BoxGroup("Wind")][ShowIf(nameof(enableWind))] private UltimateUniversalMaterialParameters.WindDirection bigWindDirection;
    [SerializeField][BoxGroup("Wind")][ShowIf(nameof(enableWind))] private float bigWindSpeedX, bigWindSpeedY, bigWindMaxDeformation, bigWindScale;

    [SerializeField][BoxGroup("Wind")][ShowIf(nameof(enableWind))] public UltimateUniversalMaterialParameters.WindMask bigMask;
    [SerializeField][BoxGroup("Wind")][ShowIf(nameof(enableWind))][Range(0,10)] public float bigMaskPower;
    [SerializeField][BoxGroup("Wind")][ShowIf(nameof(enableWind))] public UltimateUniversalMaterialParameters.Status bigMaskInvertX;
    [SerializeField][BoxGroup("Wind")][ShowIf(nameof(enableWind))] public UltimateUniversalMaterialParameters.Status bigMaskInvertY;

    #endregion
    
    /// <summary>
    /// Set only in the else branch of Awake, so a scene copy whose values were forwarded never
    /// becomes Instance.
    /// </summary>
    public static MaterialManager Instance { get; private set; }

    /// <summary>
    /// Because of ExecuteAlways, this also runs in edit mode, where Application.isPlaying is false
    /// and the component always takes Instance.
    /// </summary>
    private void Awake()
    {
        // Forwarding needs play mode, an existing GameManager and a MaterialManager on its object
        // that is a different component from this one.
        if (Application.isPlaying && GameManager.Instance != null && GameManager.Instance.TryGetComponent(out MaterialManager materialManager) && materialManager != this)
        {
            materialManager.zColor = zColor;
            materialManager.camZ = camZ;
            materialManager.fadeLengthFront = fadeLengthFront;
            materialManager.fadeLengthBack = fadeLengthBack;
            materialManager.colorDistanceDecayFront = colorDistanceDecayFront;
            materialManager.colorDistanceDecayBack = colorDistanceDecayBack;

            // The enable flag is forwarded too, so the target falls back to WindDirection.None if
            // this scene turns wind off.
            materialManager.enableWind = enableWind;
            
            materialManager.smallWindDirection = smallWindDirection;
            materialManager.smallWindSpeedX = smallWindSpeedX;
            materialManager.smallWindSpeedY = smallWindSpeedY;
            materialManager.smallWindMaxDeformation = smallWindMaxDeformation;
            materialManager.smallWindScale = smallWindScale;
            
            materialManager.smallMask = smallMask;
            materialManager.smallMaskPower = smallMaskPower;
            materialManager.smallMaskInvertX = smallMaskInvertX;
            materialManager.smallMaskInvertY = smallMaskInvertY;
            
            materialManager.bigWindDirection = bigWindDirection;
            materialManager.bigWindSpeedX = bigWindSpeedX;
            materialManager.bigWindSpeedY = bigWindSpeedY;
            materialManager.bigWindMaxDeformation = bigWindMaxDeformation;
            materialManager.bigWindScale = bigWindScale;
            
            materialManager.bigMask = bigMask;
            materialManager.bigMaskPower = bigMaskPower;
            materialManager.bigMaskInvertX = bigMaskInvertX;
            materialManager.bigMaskInvertY = bigMaskInvertY;
        }
        else
        {
            // This also runs when this component is itself the one on the GameManager's object.
            Instance = this;
        }
    }

    /// <summary>
    /// The label text is shown on the inspector button and is left as it stands.
    /// </summary>
    [Button("Aplicar Cambios A Todos", EButtonEnableMode.Always)]
    private void ApplyButton()
    {
        // Passing true includes inactive objects, so disabled scenery is updated as well.
        var mats = FindObjectsOfType<UltimateUniversalMaterialParameters>(true);
        foreach (var mat in mats)
        {
            ApplySettings(mat);
            // ApplySettings only writes values into the component, so ApplyProperties must follow
            // for them to reach the material.
            mat.ApplyProperties();
        }
    }
    /// <summary>
    /// Unlike the UltimateUniversal overload, this one always writes the depth-of-field values and
    /// has no ignore or blend-mode checks.
    /// </summary>
    public void ApplySettings(AmplifyMaterialParameters material)
    {
        // The enum cast maps by underlying integer value, so both Status enums must keep their
        // members in the same order.
        material.ZColor = (AmplifyMaterialParameters.Status)zColor;
        material.CamZ = camZ;
        material.FadeLengthFront = fadeLengthFront;
        material.FadeLengthBack = fadeLengthBack;
        material.ColorDistanceDecayFront = colorDistanceDecayFront;
        material.ColorDistanceDecayBack = colorDistanceDecayBack;
        
        // When wind is on, only Wind, speeds, deformation and scale are written; there are no mask
        // values or random seed here.
        if (enableWind)
            switch (material.ObjectSize)
            {
                case ObjectSize.Small:
                    material.Wind = (AmplifyMaterialParameters.WindDirection)smallWindDirection;
                    material.WindSpeedX = smallWindSpeedX;
                    material.WindSpeedY = smallWindSpeedY;
                    material.WindMaxDeformation = smallWindMaxDeformation;
                    material.WindScale = smallWindScale;
                    break;
                case ObjectSize.Big:
                    material.Wind = (AmplifyMaterialParameters.WindDirection)bigWindDirection;
                    material.WindSpeedX = bigWindSpeedX;
                    material.WindSpeedY = bigWindSpeedY;
                    material.WindMaxDeformation = bigWindMaxDeformation;
                    material.WindScale = bigWindScale;
                    break;
                // ObjectSize.None, or any value outside the enum, turns wind off.
                default:
                    material.Wind = AmplifyMaterialParameters.WindDirection.None;
                    break;
            }
        else
            material.Wind = AmplifyMaterialParameters.WindDirection.None;
    }
    /// <summary>
    /// Same steps as the AmplifyMaterialParameters overload, using this type's own Status and
    /// WindDirection enums.
    /// </summary>
    public void ApplySettings(AmplifyAddMaterialParameters material)
    {
        material.ZColor = (AmplifyAddMaterialParameters.Status)zColor;
        material.CamZ = camZ;
        material.FadeLengthFront = fadeLengthFront;
        material.FadeLengthBack = fadeLengthBack;
        material.ColorDistanceDecayFront = colorDistanceDecayFront;
        material.ColorDistanceDecayBack = colorDistanceDecayBack;
        
        if (enableWind)
            switch (material.ObjectSize)
            {
                case ObjectSize.Small:
                    material.Wind = (AmplifyAddMaterialParameters.WindDirection)smallWindDirection;
                    material.WindSpeedX = smallWindSpeedX;
                    material.WindSpeedY = smallWindSpeedY;
                    material.WindMaxDeformation = smallWindMaxDeformation;
                    material.WindScale = smallWindScale;
                    break;
                case ObjectSize.Big:
                    material.Wind = (AmplifyAddMaterialParameters.WindDirection)bigWindDirection;
                    material.WindSpeedX = bigWindSpeedX;
                    material.WindSpeedY = bigWindSpeedY;
                    material.WindMaxDeformation = bigWindMaxDeformation;
                    material.WindScale = bigWindScale;
                    break;
                default:
                    material.Wind = AmplifyAddMaterialParameters.WindDirection.None;
                    break;
            }
        else
            material.Wind = AmplifyAddMaterialParameters.WindDirection.None;
    }
    /// <summary>
    /// This overload lets each material opt out of either group through its ignore flags.
    /// </summary>
    public void ApplySettings(UltimateUniversalMaterialParameters material)
    {
        // Additive or multiply materials never receive depth-of-field values, even when
        // IgnoreDepthOfFieldManager is false.
        if (!material.IsAdditive && !material.IsMultiply && !material.IgnoreDepthOfFieldManager)
        {
            material.ZColor = zColor;
            material.CamZ = camZ;
            material.FadeLengthFront = fadeLengthFront;
            material.FadeLengthBack = fadeLengthBack;
            material.ColorDistanceDecayFront = colorDistanceDecayFront;
            material.ColorDistanceDecayBack = colorDistanceDecayBack;
        }
        
        // When IgnoreWindManager is set, every wind and mask value on the material is left
        // untouched.
        if (!material.IgnoreWindManager)
        {
            if (enableWind)
                switch (material.ObjectSize)
                {
                    case ObjectSize.Small:
                        material.Wind = smallWindDirection;
                        material.WindSpeedX = smallWindSpeedX;
                        material.WindSpeedY = smallWindSpeedY;
                        material.WindMaxDeformation = smallWindMaxDeformation;
                        material.WindScale = smallWindScale;
                        // The int overload excludes the upper bound, so the seed is 0 to 999 and
                        // changes each time settings are applied.
                        material.WindRandomSeed = Random.Range(0, 1000);
                        material.Mask = smallMask;
                        material.MaskPower = smallMaskPower;
                        material.MaskInvertX = smallMaskInvertX;
                        material.MaskInvertY = smallMaskInvertY;
                        break;
                    case ObjectSize.Big:
                        material.Wind = bigWindDirection;
                        material.WindSpeedX = bigWindSpeedX;
                        material.WindSpeedY = bigWindSpeedY;
                        material.WindMaxDeformation = bigWindMaxDeformation;
                        material.WindScale = bigWindScale;
                        material.WindRandomSeed = Random.Range(0, 1000);
                        material.Mask = bigMask;
                        material.MaskPower = bigMaskPower;
                        material.MaskInvertX = bigMaskInvertX;
                        material.MaskInvertY = bigMaskInvertY;
                        break;
                    // Here too, None clears only Wind and leaves the other wind and mask values as
                    // they were.
                    default:
                        material.Wind = UltimateUniversalMaterialParameters.WindDirection.None;
                        break;
                }
            else
                material.Wind = UltimateUniversalMaterialParameters.WindDirection.None;
        }
    }

    /// <summary>
    /// Defaults to true, and Awake forwards it together with the other values.
    /// </summary>
    [SerializeField] [BoxGroup("Wind")]
    private bool enableWind = true;

    /// <summary>
    /// None is the first member, so a material whose size was never set gets no wind.
    /// </summary>
    public enum ObjectSize
    {
        None,
        Small,
        Big
    }
}
