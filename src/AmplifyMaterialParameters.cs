/*
 * Holds one sprite's shader values and writes them to its renderer through a
 * MaterialPropertyBlock, which leaves the shared material itself unchanged. On Start it first lets
 * the scene's MaterialManager, when there is one, overwrite the values through ApplySettings, then
 * writes every value once with ApplyProperties. Changes made later through the properties reach
 * the renderer only when ApplyProperties is called again. Each serialized field maps to one shader
 * property whose id is cached in a static field.
 */
using UnityEngine;

/// <summary>
/// The older Amplify-shader parameters of a sprite's material: TimeA, the time offset of its wind,
/// and the depth colour and wind that MaterialManager gives it, which ApplyProperties writes into
/// the renderer's property block. ObjectSize picks the manager's small or big wind.
/// </summary>
public class AmplifyMaterialParameters : MonoBehaviour
{
    /// <summary>
    /// Both enums keep the values of UltimateUniversalMaterialParameters', which MaterialManager
    /// casts from.
    /// </summary>
    public enum Status { Off, On }
    /// <summary>
    /// Enums reach the shader as floats of their integer values: Status Off 0 and On 1,
    /// WindDirection None 0, Horizontal 1 and Vertical 2.
    /// </summary>
    public enum WindDirection { None, Horizontal, Vertical }

    /// <summary>
    /// Ids are computed once, when the class is first used, so ApplyProperties does no string
    /// lookups.
    /// </summary>
    private static readonly int TimeAId = Shader.PropertyToID("_TimeA");
    private static readonly int ZColorId = Shader.PropertyToID("_ZColor");
    private static readonly int CamZId = Shader.PropertyToID("_CamZ");
    private static readonly int FadeLengthFrontId = Shader.PropertyToID("_FadeLengthFront");
    private static readonly int FadeLengthBackId = Shader.PropertyToID("_FadeLengthBack");
    private static readonly int ColorDistanceDecayFrontId = Shader.PropertyToID("_ColorDistanceDecayFront");
    private static readonly int ColorDistanceDecayBackId = Shader.PropertyToID("_ColorDistanceDecayBack");
    private static readonly int WindId = Shader.PropertyToID("_Wind");
    private static readonly int WindSpeedXId = Shader.PropertyToID("_WindSpeedX");
    private static readonly int WindSpeedYId = Shader.PropertyToID("_WindSpeedY");
    private static readonly int WindMaxDeformationId = Shader.PropertyToID("_WindMaxDeformation");
    private static readonly int WindScaleId = Shader.PropertyToID("_WindScale");

    [SerializeField] private float timeA;

    [SerializeField] private Status zColor;
    [SerializeField] private float camZ, fadeLengthFront, fadeLengthBack;
    [SerializeField] private Color colorDistanceDecayFront, colorDistanceDecayBack;

    /// <summary>
    /// Only readable from outside through ObjectSize, which has no setter, unlike the other fields.
    /// </summary>
    [SerializeField] private MaterialManager.ObjectSize objectSize;
    [SerializeField] private WindDirection wind;
    [SerializeField] private float windSpeedX, windSpeedY, windMaxDeformation, windScale;

    public float TimeA
    {
        get => timeA;
        set => timeA = value;
    }

    public Status ZColor { get => zColor; set => zColor = value; }
    public float CamZ { get => camZ; set => camZ = value; }
    public float FadeLengthFront { get => fadeLengthFront; set => fadeLengthFront = value; }
    public float FadeLengthBack { get => fadeLengthBack; set => fadeLengthBack = value; }
    public Color ColorDistanceDecayFront { get => colorDistanceDecayFront; set => colorDistanceDecayFront = value; }
    public Color ColorDistanceDecayBack { get => colorDistanceDecayBack; set => colorDistanceDecayBack = value; }

    public MaterialManager.ObjectSize ObjectSize => objectSize;
    public WindDirection Wind { get => wind; set => wind = value; }
    public float WindSpeedX { get => windSpeedX; set => windSpeedX = value; }
    public float WindSpeedY { get => windSpeedY; set => windSpeedY = value; }
    public float WindMaxDeformation { get => windMaxDeformation; set => windMaxDeformation = value; }
    public float WindScale { get => windScale; set => windScale = value; }

    protected virtual void Start()
    {
        // As UltimateUniversalMaterialParameters: the scene's MaterialManager gives the depth colour
        // and wind, then the values are written.
        if (MaterialManager.Instance != null)
            MaterialManager.Instance.ApplySettings(this);
        // Without a MaterialManager the serialized values are written as they stand.
        ApplyProperties();
    }

    public void ApplyProperties()
    {
        // Fetched on every call; an object without a Renderer makes the next line throw.
        Renderer rend = GetComponent<Renderer>();
        var block = new MaterialPropertyBlock();
        // Reading the current block first keeps properties that other code set on this renderer;
        // the twelve values below overwrite only their own entries before the block is written
        // back.
        rend.GetPropertyBlock(block);
        block.SetFloat(TimeAId, timeA);
        // ZColor On is written as 1; wind, two lines down, is written the same way, Vertical as 2.
        block.SetFloat(ZColorId, (int)zColor);
        block.SetFloat(CamZId, camZ);
        block.SetFloat(FadeLengthFrontId, fadeLengthFront);
        block.SetFloat(FadeLengthBackId, fadeLengthBack);
        block.SetColor(ColorDistanceDecayFrontId, colorDistanceDecayFront);
        block.SetColor(ColorDistanceDecayBackId, colorDistanceDecayBack);
        block.SetFloat(WindId, (int)wind);
        block.SetFloat(WindSpeedXId, windSpeedX);
        block.SetFloat(WindSpeedYId, windSpeedY);
        block.SetFloat(WindMaxDeformationId, windMaxDeformation);
        block.SetFloat(WindScaleId, windScale);
        rend.SetPropertyBlock(block);
    }
}
