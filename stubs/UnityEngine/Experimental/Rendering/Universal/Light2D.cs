// Stand-in for the universal render pipeline's 2D light (its older experimental namespace), a plain
// holder: nothing is lit.
namespace UnityEngine.Experimental.Rendering.Universal
{
    public sealed class Light2D : Behaviour
    {
    }
}
