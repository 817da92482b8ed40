// Stand-in for UnityEngine.ForceMode2D: a force acts over the step, an impulse at once.
namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }
}
