// Stand-in for ProCamera2D's Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake, a plain holder:
// the camera's shake presets; it keeps the last preset asked for. No camera moves.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DShake : MonoBehaviour
    {
        public static ProCamera2DShake Instance => FindObjectOfType<ProCamera2DShake>();

        /// <summary>The preset of the last shake. // host side</summary>
        public string LastPreset { get; private set; }

        public void Shake(string presetName) => LastPreset = presetName;
    }
}
