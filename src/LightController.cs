/*
 * On Awake, removes this object's Light2D when the saved global lightsEnabled setting exists and
 * is false, unless neverDisableLights is set; with no saved setting the light is kept.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

public class LightController : MonoBehaviour
{
    public bool neverDisableLights;

    Light2D _light2D;

    private void Awake()
    {
        _light2D = GetComponent<Light2D>();
        if (ESAsync.KeyExistsGlobal("lightsEnabled"))
        {
            if (!neverDisableLights && !ESAsync.LoadGlobal<bool>("lightsEnabled", false))
            {
                Destroy(_light2D);
            }
        }
    }
}
