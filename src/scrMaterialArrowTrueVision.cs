/*
 * Each LateUpdate, pushes three mask positions and status values plus a mask size into this
 * object's Renderer through MaterialPropertyBlocks, so the shader properties change per object
 * without editing shared materials. Positions and statuses come from static fields shared by every
 * instance, unless that arrow's override flag is set. When the flag is set, this instance's
 * serialized values are used instead. A SpriteShapeRenderer gets one block per material index, and
 * any other renderer gets a single block for the whole renderer. Objects without a Renderer
 * disable themselves in Start.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.Assertions;

public class scrMaterialArrowTrueVision : MonoBehaviour
{
    public static NewCrystalArrowController arrow1;
    public static NewCrystalArrowController arrow2;
    public static NewCrystalArrowController arrow3;
    
    [SerializeField] private bool overrideArrow1;
    /// <summary>
    /// ShowIf hides the override values in the Inspector until the matching flag is ticked; they
    /// are read only while that flag is true.
    /// </summary>
    [SerializeField] [ShowIf(nameof(overrideArrow1))] private Vector3 maskPosition1Override = Vector3.negativeInfinity;
    [SerializeField] [ShowIf(nameof(overrideArrow1))] private float maskStatus1Override = 0.01f;
    
    [SerializeField] private bool overrideArrow2;
    [SerializeField] [ShowIf(nameof(overrideArrow2))] private Vector3 maskPosition2Override = Vector3.negativeInfinity;
    [SerializeField] [ShowIf(nameof(overrideArrow2))] private float maskStatus2Override = 0.01f;
    
    [SerializeField] private bool overrideArrow3;
    [SerializeField] [ShowIf(nameof(overrideArrow3))] private Vector3 maskPosition3Override = Vector3.negativeInfinity;
    [SerializeField] [ShowIf(nameof(overrideArrow3))] private float maskStatus3Override = 0.01f;

    [SerializeField] private float maskSize = 0.02f;
    
    private static readonly int ShaderMaskPos1 = Shader.PropertyToID("_maskPos");
    private static readonly int ShaderStatus1 = Shader.PropertyToID("_status");
    private static readonly int ShaderMaskPos2 = Shader.PropertyToID("_maskPos2");
    private static readonly int ShaderStatus2 = Shader.PropertyToID("_status2");
    private static readonly int ShaderMaskPos3 = Shader.PropertyToID("_maskPos3");
    private static readonly int ShaderStatus3 = Shader.PropertyToID("_status3");
    private static readonly int ShaderMaskSize = Shader.PropertyToID("_TrueVisionMaskSize");

    /// <summary>
    /// Static, so one write reaches every instance on its next visible LateUpdate; negative
    /// infinity is the starting position for all three.
    /// </summary>
    public static Vector3 maskPosition1 = Vector3.negativeInfinity;
    public static float maskStatus1 = 0.01f;
    
    public static Vector3 maskPosition2 = Vector3.negativeInfinity;
    public static float maskStatus2 = 0.01f;
    
    public static Vector3 maskPosition3 = Vector3.negativeInfinity;
    public static float maskStatus3 = 0.01f;

    private Renderer _renderer;
    private MaterialPropertyBlock[] _properties;

    private void Start()
    {
        // Disabling stops LateUpdate, which would otherwise dereference a missing renderer.
        if (!TryGetComponent(out _renderer))
        {
            enabled = false;
            return;
        }

        // One block per shared material, matching the per-index calls made for
        // SpriteShapeRenderer; other renderers use only element 0.
        _properties = new MaterialPropertyBlock[_renderer.sharedMaterials.Length];
        for (var i = 0; i < _renderer.sharedMaterials.Length; i++)
        {
            _properties[i] = new MaterialPropertyBlock();
        }
    }

    private void LateUpdate()
    {
        // Invisible renderers keep their last values until they become visible again.
        if (!_renderer.isVisible)
        {
            return;
        }

        if (_renderer is SpriteShapeRenderer)
        {
            for (int i = 0; i < _properties.Length; i++)
            {
                // Reading the existing block first keeps any other properties already set on that
                // material index.
                _renderer.GetPropertyBlock(_properties[i], i);

                if (overrideArrow1)
                {
                    _properties[i].SetVector(ShaderMaskPos1, maskPosition1Override);
                    _properties[i].SetFloat(ShaderStatus1, maskStatus1Override);
                }
                else
                {
                    _properties[i].SetVector(ShaderMaskPos1, maskPosition1);
                    _properties[i].SetFloat(ShaderStatus1, maskStatus1);
                }
                
                if (overrideArrow2)
                {
                    _properties[i].SetVector(ShaderMaskPos2, maskPosition2Override);
                    _properties[i].SetFloat(ShaderStatus2, maskStatus2Override);
                }
                else
                {
                    _properties[i].SetVector(ShaderMaskPos2, maskPosition2);
                    _properties[i].SetFloat(ShaderStatus2, maskStatus2);
                }
                
                if (overrideArrow3)
                {
                    _properties[i].SetVector(ShaderMaskPos3, maskPosition3Override);
                    _properties[i].SetFloat(ShaderStatus3, maskStatus3Override);
                }
                else
                {
                    _properties[i].SetVector(ShaderMaskPos3, maskPosition3);
                    _properties[i].SetFloat(ShaderStatus3, maskStatus3);
                }
                // maskSize has no override and is written the same way in both branches.
                _properties[i].SetFloat(ShaderMaskSize, maskSize);
                
                _renderer.SetPropertyBlock(_properties[i], i);
            }
            return;
        }
        

        // The overload without an index reads and writes the renderer-wide block rather than a
        // per-material one.
        _renderer.GetPropertyBlock(_properties[0]);

        if (overrideArrow1)
        {
            _properties[0].SetVector(ShaderMaskPos1, maskPosition1Override);
            _properties[0].SetFloat(ShaderStatus1, maskStatus1Override);
        }
        else
        {
            _properties[0].SetVector(ShaderMaskPos1, maskPosition1);
            _properties[0].SetFloat(ShaderStatus1, maskStatus1);
        }
                
        if (overrideArrow2)
        {
            _properties[0].SetVector(ShaderMaskPos2, maskPosition2Override);
            _properties[0].SetFloat(ShaderStatus2, maskStatus2Override);
        }
        else
        {
            _properties[0].SetVector(ShaderMaskPos2, maskPosition2);
            _properties[0].SetFloat(ShaderStatus2, maskStatus2);
        }
                
        if (overrideArrow3)
        {
            _properties[0].SetVector(ShaderMaskPos3, maskPosition3Override);
            _properties[0].SetFloat(ShaderStatus3, maskStatus3Override);
        }
        else
        {
            _properties[0].SetVector(ShaderMaskPos3, maskPosition3);
            _properties[0].SetFloat(ShaderStatus3, maskStatus3);
        }
        _properties[0].SetFloat(ShaderMaskSize, maskSize);
                
        _renderer.SetPropertyBlock(_properties[0]);
    }
}
