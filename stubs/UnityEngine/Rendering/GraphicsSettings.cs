// Stand-in for UnityEngine.Rendering.GraphicsSettings: the render pipeline in use; nothing is drawn.
namespace UnityEngine.Rendering
{
    public static class GraphicsSettings
    {
        public static RenderPipelineAsset renderPipelineAsset { get; set; }
    }
}
