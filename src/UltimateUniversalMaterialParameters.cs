using System.Reflection;
using UnityEngine;

/// <summary>
/// The parameters of an object's universal sprite material, in inspector blocks. Settings picks the
/// material of the blend mode; ApplyProperties gives it to the renderer and writes every other
/// block's values into the renderer's property block, each as "_" and its field's name capitalised
/// (zColor as _ZColor, timeA as _TimeA), so the shared material keeps its own values. The level's
/// LevelManager carries one with kingOverride, which KingMaterialParameters applies to the King.
/// </summary>
public class UltimateUniversalMaterialParameters : MaterialParameters
{
    /// <summary>
    /// Zero is off: the blocks hide their fields while their Status is zero.
    /// </summary>
    public enum Status { Off, On }
    /// <summary>
    /// One blend mode per material of SettingsParameters; an opaque one with wind takes the wind
    /// material.
    /// </summary>
    public enum Mat { Opaque, Additive, Alpha, Multiply }
    public enum WindDirection { None, Horizontal, Vertical }
    public enum WindMask { None, Horizontal, Vertical }
    public enum Position { Local, World }
    public enum DecalMode { Normal, Additive, Multiply }
    public enum DeformationTypes { None, Noise, Voronoi }
    public enum EmissiveMode { None, Texture, Wave, Noise }
    public enum ShineMode { None, Linear, Radial, Spots }
    public enum MaskVisibility { Always, InsideMask, OutsideMask }

    public bool kingOverride;
    [SerializeField] private bool ignoreDepthOfFieldManager;
    [SerializeField] private bool ignoreWindManager;

    [SerializeField] private SettingsParameters settings = new SettingsParameters();
    [SerializeField] private SpriteColorParameters spriteColor = new SpriteColorParameters();
    [SerializeField] private DOFParameters depthOfField = new DOFParameters();
    [SerializeField] private WindParameters wind = new WindParameters();
    [SerializeField] private DeformationParameters deformation = new DeformationParameters();
    [SerializeField] private DecalsParameters decals = new DecalsParameters();
    [SerializeField] private EmissionParameters emission = new EmissionParameters();
    [SerializeField] private ShineParameters shine = new ShineParameters();
    [SerializeField] private TrueVisionMaskParameters trueVisionMask = new TrueVisionMaskParameters();
    [SerializeField] private OtherParameters other = new OtherParameters();

    public bool IsAdditive => settings.material == Mat.Additive;
    public bool IsMultiply => settings.material == Mat.Multiply;
    public bool IgnoreDepthOfFieldManager => ignoreDepthOfFieldManager;
    public bool IgnoreWindManager => ignoreWindManager;

    public Status ZColor { get => depthOfField.zColor; set => depthOfField.zColor = value; }
    public float CamZ { get => depthOfField.camZ; set => depthOfField.camZ = value; }
    public float FadeLengthFront { get => depthOfField.fadeLengthFront; set => depthOfField.fadeLengthFront = value; }
    public float FadeLengthBack { get => depthOfField.fadeLengthBack; set => depthOfField.fadeLengthBack = value; }
    public Color ColorDistanceDecayFront { get => depthOfField.colorDistanceDecayFront; set => depthOfField.colorDistanceDecayFront = value; }
    public Color ColorDistanceDecayBack { get => depthOfField.colorDistanceDecayBack; set => depthOfField.colorDistanceDecayBack = value; }

    public MaterialManager.ObjectSize ObjectSize => wind.objectSize;
    public WindDirection Wind { get => wind.wind; set => wind.wind = value; }
    public float WindSpeedX { get => wind.windSpeedX; set => wind.windSpeedX = value; }
    public float WindSpeedY { get => wind.windSpeedY; set => wind.windSpeedY = value; }
    public float WindMaxDeformation { get => wind.windMaxDeformation; set => wind.windMaxDeformation = value; }
    public float WindScale { get => wind.windScale; set => wind.windScale = value; }
    public float WindRandomSeed { get => wind.windRandomSeed; set => wind.windRandomSeed = value; }
    public WindMask Mask { get => wind.mask; set => wind.mask = value; }
    public float MaskPower { get => wind.maskPower; set => wind.maskPower = value; }
    public Status MaskInvertX { get => wind.maskInvertX; set => wind.maskInvertX = value; }
    public Status MaskInvertY { get => wind.maskInvertY; set => wind.maskInvertY = value; }

    private void Start()
    {
        // Property blocks are not saved with the scene, so each object writes its values as it
        // starts, once the scene's MaterialManager has given it the depth colour and wind.
        if (MaterialManager.Instance != null)
            MaterialManager.Instance.ApplySettings(this);
        ApplyProperties();
    }

    public override void ApplyProperties()
    {
        ApplyPropertiesTo(gameObject);
    }

    /// <summary>
    /// Gives the target's renderer this object's material and values. An object without a renderer,
    /// as the LevelManager holding the King's override, gets nothing.
    /// </summary>
    public void ApplyPropertiesTo(GameObject target)
    {
        if (!target.TryGetComponent(out Renderer rend))
            return;

        rend.sharedMaterial = SelectedMaterial();
        var block = new MaterialPropertyBlock();
        rend.GetPropertyBlock(block);
        foreach (object parameters in new object[] { spriteColor, depthOfField, wind, deformation, decals, emission, shine, trueVisionMask, other })
            SetProperties(block, parameters);
        rend.SetPropertyBlock(block);
    }

    private Material SelectedMaterial()
    {
        switch (settings.material)
        {
            case Mat.Additive:
                return settings.additiveMaterial;
            case Mat.Alpha:
                return settings.alphaMaterial;
            case Mat.Multiply:
                return settings.multiplyMaterial;
            default:
                return wind.wind == WindDirection.None ? settings.opaqueMaterial : settings.opaqueWindMaterial;
        }
    }

    /// <summary>
    /// Writes each value of a block under its shader name; an empty texture is left out.
    /// </summary>
    private static void SetProperties(MaterialPropertyBlock block, object parameters)
    {
        foreach (FieldInfo field in parameters.GetType().GetFields())
        {
            string property = "_" + char.ToUpperInvariant(field.Name[0]) + field.Name.Substring(1);
            switch (field.GetValue(parameters))
            {
                case float value:
                    block.SetFloat(property, value);
                    break;
                case System.Enum value:
                    block.SetFloat(property, System.Convert.ToInt32(value));
                    break;
                case Color value:
                    block.SetColor(property, value);
                    break;
                case Vector2 value:
                    block.SetVector(property, value);
                    break;
                case Texture value:
                    block.SetTexture(property, value);
                    break;
            }
        }
    }
}
