// Stand-in for UnityEngine.Rendering.ShaderPropertyType: the kinds of shader property.
namespace UnityEngine.Rendering
{
    public enum ShaderPropertyType
    {
        Color,
        Vector,
        Float,
        Range,
        Texture
    }
}
