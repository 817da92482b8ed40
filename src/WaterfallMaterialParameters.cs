/*
 * Pushes three waterfall shader values (speed, normal strength and base color) onto this object's
 * renderer through a MaterialPropertyBlock, so the shared material itself is not edited. Start
 * applies them once. The NaughtyAttributes buttons let an editor reapply them, call
 * ApplyProperties on the MaterialParameters objects found in the scene, or reload the three values
 * from the shared material.
 */
using NaughtyAttributes;
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class WaterfallMaterialParameters : MonoBehaviour
{
    
    [SerializeField] private float speed;
    [SerializeField] private float normalStrength;
    [SerializeField] private Color colorBase;

    private void Start()
    {
        ApplyProperties();
    }

    /// <summary>
    /// Property IDs are looked up once for the class instead of hashing the names on every apply.
    /// </summary>
    private static readonly int ShaderSpeed = Shader.PropertyToID("_Speed");
    private static readonly int ShaderNormalStrength = Shader.PropertyToID("_NormalStrength");
    private static readonly int ShaderColorBase = Shader.PropertyToID("_ColorBase");

    [Button("Aplicar Cambios")]
    public void ApplyProperties()
    {
        var renderer = GetComponent<Renderer>();
        var properties = new MaterialPropertyBlock();
        // Reading the current block first keeps any other per-renderer properties already set on
        // it, so only these three are overwritten.
        renderer.GetPropertyBlock(properties);

        properties.SetFloat(ShaderSpeed, speed);
        properties.SetFloat(ShaderNormalStrength, normalStrength);
        properties.SetColor(ShaderColorBase, colorBase);
        renderer.SetPropertyBlock(properties);
    }
    
    /// <summary>
    /// Finds MaterialParameters components, not this class, and calls ApplyProperties on each.
    /// FindObjectsOfType skips inactive objects.
    /// </summary>
    [Button("Aplicar A Cada Objeto Su Configuración")]
    public void ApplyPropertiesToAll()
    {
        MaterialParameters[] parameterObjects = FindObjectsOfType<MaterialParameters>();

        foreach (MaterialParameters element in parameterObjects)
        {
            element.ApplyProperties();
        }
    }
    
    [Button("Reiniciar Valores")]
    public void LoadDefaultProperties()
    {
        Renderer spriteRenderer = GetComponent<Renderer>();

        MaterialPropertyBlock properties = new MaterialPropertyBlock();
        spriteRenderer.GetPropertyBlock(properties);

        // Renderer.sharedMaterial reads the material's own values without making a per-renderer
        // copy of it.
        Material material = spriteRenderer.sharedMaterial;
        
        // Example: if the shared material has _Speed 2, speed becomes 2 and ApplyProperties writes
        // 2 back into the block, so the renderer matches the material for that property.
        speed = material.GetFloat(ShaderSpeed);
        normalStrength = material.GetFloat(ShaderNormalStrength);
        colorBase = material.GetColor(ShaderColorBase);

        ApplyProperties();
    }
}
