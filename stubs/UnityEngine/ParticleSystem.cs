// Stand-in for UnityEngine.ParticleSystem, a plain holder; no particles are drawn.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
    }
}
