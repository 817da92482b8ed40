// Stand-in for UnityEngine.Rendering.RenderPipelineAsset: the settings of a render pipeline.
namespace UnityEngine.Rendering
{
    public class RenderPipelineAsset : ScriptableObject
    {
    }
}
