/*
 * Per-object counterpart of PlatformOptimizer: objects carrying it are skipped by the scene-wide
 * pass and instead get their own per-console settings. ApplyConfig takes a single action from the
 * chosen console's config, in priority order: deactivate the object, enable its children, scale
 * its particle emission, or retune its volumetric light. Awake first hides the children whenever
 * any console uses enableChildren. ApplyConfig hides them again for the current console when its
 * own config does not enable them.
 */
using UnityEngine;
using VolumetricLights;


public class PlatformOptimizerOverride : MonoBehaviour
{
    #region PlatformConfig Nested Classes

    /// <summary>
    /// Only the first set option among disableObject, enableChildren, reduceParticles and
    /// volumetricLight is applied; any later ones are ignored.
    /// </summary>
    [System.Serializable]
    public class PlatformConfig
    {
        public bool disableObject;
        public bool enableChildren;

        public bool reduceParticles;
        [Range(0f, 1f)] public float rateOverTimeMultiplier = 1f;
        [Range(0f, 1f)] public float rateOverDistanceMultiplier = 1f;
        [Range(0f, 1f)] public float burstMultiplier = 1f;

        public bool volumetricLight;
        /// <summary>
        /// Copied straight onto the VolumetricLight; the Range attribute only limits inspector
        /// input to 1 through 256.
        /// </summary>
        [Range(1, 256)] public int raymarchQuality;
        public float jittering;
        public float brightness;
        public VolumetricLights.ShadowResolution shadowResolution;
    }

    #endregion

    /// <summary>
    /// Each config is created up front, so the enableChildren checks never see a null config.
    /// </summary>
    [SerializeField] private PlatformConfig PS4Config = new PlatformConfig();
    [SerializeField] private PlatformConfig XBOneConfig = new PlatformConfig();
    [SerializeField] private PlatformConfig SwitchConfig = new PlatformConfig();

    private void Awake()
    {
        // Hiding the children at startup means they show only if ApplyConfig later enables them
        // for the current console.
        if (PS4Config.enableChildren || XBOneConfig.enableChildren || SwitchConfig.enableChildren)
            foreach (Transform child in transform)
                child.gameObject.SetActive(false);
    }

    private void ApplyConfig(PlatformOptimizer.Platform platform, PlatformConfig config)
    {
        if (config.disableObject)
        {
            // Deactivating the object skips the other options, though the child-hiding step below
            // still runs.
            gameObject.SetActive(false);
        }
        else if (config.enableChildren)
        {
            // Turns back on the children that Awake hid.
            foreach (Transform child in transform)
                child.gameObject.SetActive(true);
        }
        else if (config.reduceParticles)
        {
            // Only a ParticleSystem on this same object is scaled, not those on its children; the
            // math matches PlatformOptimizer's, with copies written back through the emission
            // module and SetBurst.
            if (TryGetComponent(out ParticleSystem p))
            {
                var emission = p.emission;

                // rate over time module
                var rot = emission.rateOverTime;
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
                    var burst = emission.GetBurst(i);

                    var burstCount = burst.count;
                    burstCount.constant *= config.burstMultiplier;
                    burstCount.curveMultiplier = config.burstMultiplier;

                    // update burst
                    burst.count = burstCount;
                    emission.SetBurst(i, burst);
                }
            }
        }
        else if (config.volumetricLight)
        {
            if (TryGetComponent(out VolumetricLight volumetricLight))
            {
                // CheckProfile runs while syncing is still on, and syncing is then turned off
                // before the per-console values below are written.
                if (volumetricLight.profileSync)
                {
                    volumetricLight.CheckProfile();
                    volumetricLight.profileSync = false;
                }

                volumetricLight.raymarchQuality = config.raymarchQuality;
                volumetricLight.jittering = config.jittering;
                volumetricLight.brightness = config.brightness;
                volumetricLight.shadowResolution = config.shadowResolution;
            }
        }

        // When this console does not enable the children, they are hidden if another console's
        // config enables them, mirroring Awake; for example, on PS4 with only Switch enabling
        // children, they stay hidden.
        if (!config.enableChildren)
        {
            if (platform == PlatformOptimizer.Platform.PS4)
            {
                if (XBOneConfig.enableChildren || SwitchConfig.enableChildren)
                    foreach (Transform child in transform)
                        child.gameObject.SetActive(false);
            }

            if (platform == PlatformOptimizer.Platform.XBOne)
            {
                if (PS4Config.enableChildren || SwitchConfig.enableChildren)
                    foreach (Transform child in transform)
                        child.gameObject.SetActive(false);
            }

            if (platform == PlatformOptimizer.Platform.Switch)
            {
                if (PS4Config.enableChildren || XBOneConfig.enableChildren)
                    foreach (Transform child in transform)
                        child.gameObject.SetActive(false);
            }
        }
    }
}
