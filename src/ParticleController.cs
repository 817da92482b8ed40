/*
 * Destroys this object's ParticleSystem on wake when the global particlesEnabled setting exists
 * and is false, unless neverDisableParticles is set.
 */
using UnityEngine;

public class ParticleController : MonoBehaviour {

    public bool neverDisableParticles = false;

    private ParticleSystem _particleSystem;

    private void Awake()
    {
        _particleSystem = GetComponent<ParticleSystem>();

        // If the setting was never saved, particles stay.
        if (ESAsync.KeyExistsGlobal("particlesEnabled") && (neverDisableParticles == false) && (ESAsync.LoadGlobal("particlesEnabled", false) == false))
        {
            Destroy(_particleSystem);
        }
    }
}
