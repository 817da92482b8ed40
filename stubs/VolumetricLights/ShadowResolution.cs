// Stand-in for VolumetricLights.ShadowResolution, the size of a volumetric light's shadow map; the
// scripts name no value of it.
namespace VolumetricLights
{
    public enum ShadowResolution
    {
    }
}
