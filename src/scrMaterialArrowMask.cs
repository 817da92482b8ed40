/*
 * Feeds up to three arrow states, each a position, rotation, trail state and mask state, into
 * shader properties on this object's renderer. The public static fields are shared by every
 * instance, so one writer updates all renderers using this script. Each LateUpdate copies all
 * twelve values into a MaterialPropertyBlock while the renderer is visible. SetValues instead
 * writes one slot straight into the block.
 */
using UnityEngine;

public class scrMaterialArrowMask : MonoBehaviour
{
    /// <summary>
    /// Statics belong to the class, not to a component, so any script can set them without a
    /// reference and every instance reads the same values.
    /// </summary>
    public static Vector3 arrowPos1;
    public static float arrowRot1;
    public static float trailState1;
    public static float maskState1;
    
    public static Vector3 arrowPos2;
    public static float arrowRot2;
    public static float trailState2;
    public static float maskState2;
    
    public static Vector3 arrowPos3;
    public static float arrowRot3;
    public static float trailState3;
    public static float maskState3;

    /// <summary>
    /// Each slot number must match the shader's property names. Adding a fourth arrow means new
    /// statics, new IDs and new lines in both LateUpdate and SetValues.
    /// </summary>
    private static readonly int ShaderArrowPos1 = Shader.PropertyToID("_arrowPos1");
    private static readonly int ShaderArrowRot1 = Shader.PropertyToID("_arrowRot1");
    private static readonly int ShaderTrailState1 = Shader.PropertyToID("_trailState1");
    private static readonly int ShaderMaskState1 = Shader.PropertyToID("_maskState1");
    
    private static readonly int ShaderArrowPos2 = Shader.PropertyToID("_arrowPos2");
    private static readonly int ShaderArrowRot2 = Shader.PropertyToID("_arrowRot2");
    private static readonly int ShaderTrailState2 = Shader.PropertyToID("_trailState2");
    private static readonly int ShaderMaskState2 = Shader.PropertyToID("_maskState2");
    
    private static readonly int ShaderArrowPos3 = Shader.PropertyToID("_arrowPos3");
    private static readonly int ShaderArrowRot3 = Shader.PropertyToID("_arrowRot3");
    private static readonly int ShaderTrailState3 = Shader.PropertyToID("_trailState3");
    private static readonly int ShaderMaskState3 = Shader.PropertyToID("_maskState3");
    
    
    
    
    private Renderer _renderer;
    /// <summary>
    /// The block is created once in Start and reused every frame and by SetValues, so SetValues
    /// must not run before Start.
    /// </summary>
    private MaterialPropertyBlock properties;

    void Start()
    {
        properties = new MaterialPropertyBlock();
        // Without a Renderer the component disables itself, so LateUpdate never runs with
        // _renderer unset.
        if (TryGetComponent(out _renderer))
        {
            // Copying the existing block keeps other properties already set on this renderer.
            _renderer.GetPropertyBlock(properties);
        }
        else
        {
            enabled = false;
        }
    }

    /// <summary>
    /// LateUpdate runs after every Update, so statics written in Update this frame are already
    /// current here.
    /// </summary>
    void LateUpdate()
    {
        // Invisible renderers skip the upload. The statics are read fresh once the renderer is
        // visible again.
        if (!_renderer.isVisible) return;
        properties.SetVector(ShaderArrowPos1, arrowPos1);
        properties.SetFloat(ShaderArrowRot1, arrowRot1);
        properties.SetFloat(ShaderTrailState1, trailState1);
        properties.SetFloat(ShaderMaskState1, maskState1);
        
        properties.SetVector(ShaderArrowPos2, arrowPos2);
        properties.SetFloat(ShaderArrowRot2, arrowRot2);
        properties.SetFloat(ShaderTrailState2, trailState2);
        properties.SetFloat(ShaderMaskState2, maskState2);
        
        properties.SetVector(ShaderArrowPos3, arrowPos3);
        properties.SetFloat(ShaderArrowRot3, arrowRot3);
        properties.SetFloat(ShaderTrailState3, trailState3);
        properties.SetFloat(ShaderMaskState3, maskState3);
        _renderer.SetPropertyBlock(properties);
    }

    /// <summary>
    /// Writes one slot into the shared block and applies it at once. An index outside 1..3 changes
    /// nothing but still reapplies the block. On a visible renderer, the next LateUpdate overwrites
    /// the slot from the static fields, so values set here last only until then unless the statics
    /// match.
    /// </summary>
    public void SetValues(int index, Vector3 position, float rotation, float trail, float mask)
    {
        switch (index)
        {
            case 1:
                properties.SetVector(ShaderArrowPos1, position);
                properties.SetFloat(ShaderArrowRot1, rotation);
                properties.SetFloat(ShaderTrailState1, trail);
                properties.SetFloat(ShaderMaskState1, mask);
                break;
            case 2:
                properties.SetVector(ShaderArrowPos2, position);
                properties.SetFloat(ShaderArrowRot2, rotation);
                properties.SetFloat(ShaderTrailState2, trail);
                properties.SetFloat(ShaderMaskState2, mask);
                break;
            case 3:
                properties.SetVector(ShaderArrowPos3, position);
                properties.SetFloat(ShaderArrowRot3, rotation);
                properties.SetFloat(ShaderTrailState3, trail);
                properties.SetFloat(ShaderMaskState3, mask);
                break;
        }

        _renderer.SetPropertyBlock(properties);
    }
}
