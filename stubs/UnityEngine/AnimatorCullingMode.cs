// Stand-in for UnityEngine.AnimatorCullingMode: what an animator does while its renderers are unseen.
namespace UnityEngine
{
    public enum AnimatorCullingMode
    {
        AlwaysAnimate,
        CullUpdateTransforms,
        CullCompletely
    }
}
