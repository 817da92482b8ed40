/*
 * Holds per-console settings for cutting scene-wide rendering cost by turning off volumetric
 * lights and scaling particle emission. ApplyConfig scans every VolumetricLight and ParticleSystem
 * in the scene, including inactive ones. It skips any object carrying a PlatformOptimizerOverride,
 * which leaves those objects to their own per-object settings. The editor preview platform is
 * exposed read-only.
 */
using UnityEngine;
using VolumetricLights;

public class PlatformOptimizer : MonoBehaviour
{
    #region PlatformConfig Nested Classes

    /// <summary>
    /// Settings for one console; the multipliers range from 0 to 1, so they can only lower
    /// emission, and 1 leaves it unchanged.
    /// </summary>
    [System.Serializable]
    public class PlatformConfig
    {
        public bool disableVolumetricLights;

        public bool reduceParticles;
        [Range(0f, 1f)] public float rateOverTimeMultiplier = 1f;
        [Range(0f, 1f)] public float rateOverDistanceMultiplier = 1f;
        [Range(0f, 1f)] public float burstMultiplier = 1f;
    }

    #endregion

    /// <summary>
    /// None means no console is previewed in the editor.
    /// </summary>
    [SerializeField] private Platform previewInEditor = Platform.None;

    [SerializeField] private PlatformConfig PS4Config;
    [SerializeField] private PlatformConfig XBOneConfig;
    [SerializeField] private PlatformConfig SwitchConfig;

    #region Platform Nested Enum

    /// <summary>
    /// Shared with PlatformOptimizerOverride, whose ApplyConfig takes a value of this enum to pick
    /// the current console.
    /// </summary>
    [System.Serializable]
    public enum Platform
    {
        None,
        PS4,
        XBOne,
        Switch
    }

    #endregion

    public Platform PreviewInEditor => previewInEditor;

    private void Awake()
    {
    }

    private void ApplyConfig(PlatformConfig config)
    {
        if (config.disableVolumetricLights)
        {
            // Passing true includes inactive lights, so lights that are not yet enabled are
            // switched off as well.
            var lights = FindObjectsOfType<VolumetricLight>(true);

            foreach (var v in lights)
                if (!v.TryGetComponent<PlatformOptimizerOverride>(out _))
                    v.gameObject.SetActive(false);
        }

        if (config.reduceParticles)
        {
            var particles = FindObjectsOfType<ParticleSystem>(true);

            foreach (var p in particles)
                if (!p.TryGetComponent<PlatformOptimizerOverride>(out _))
                {
                    // The emission module writes straight through to the live system, but its
                    // MinMaxCurve properties return copies, so rot and rod must be assigned back.
                    var emission = p.emission;

                    // rate over time module
                    var rot = emission.rateOverTime;
                    // Scaling the constant covers constant mode and curveMultiplier covers curve
                    // modes; for example, a constant of 20 with multiplier 0.5 becomes 10.
                    rot.constant *= config.rateOverTimeMultiplier;
                    rot.curveMultiplier = config.rateOverTimeMultiplier;

                    // rate over distance module
                    var rod = emission.rateOverDistance;
                    rod.constant *= config.rateOverDistanceMultiplier;
                    rod.curveMultiplier = config.rateOverDistanceMultiplier;

                    // update rates
                    emission.rateOverTime = rot;
                    emission.rateOverDistance = rod;

                    // burst module
                    for (var i = 0; i < emission.burstCount; i++)
                    {
                        // GetBurst returns a copy, so each scaled burst has to be stored back with
                        // SetBurst.
                        var burst = emission.GetBurst(i);

                        var burstCount = burst.count;
                        // For example, a burst of 30 particles with a multiplier of 0.2 becomes 6.
                        burstCount.constant *= config.burstMultiplier;
                        burstCount.curveMultiplier = config.burstMultiplier;

                        // update burst
                        burst.count = burstCount;
                        emission.SetBurst(i, burst);
                    }
                }
        }
    }
}
