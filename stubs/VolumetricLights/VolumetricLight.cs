// Stand-in for VolumetricLights.VolumetricLight, the volumetric lights asset's light, a plain holder
// of its settings: nothing is lit.
using UnityEngine;

namespace VolumetricLights
{
    public class VolumetricLight : MonoBehaviour
    {
        /// <summary>Whether the light takes its settings from its profile.</summary>
        public bool profileSync;
        public int raymarchQuality;
        public float jittering;
        public float brightness;
        public ShadowResolution shadowResolution;

        /// <summary>Reads the profile's settings while in sync with it; no profile is kept here.</summary>
        public void CheckProfile() { }
    }
}
