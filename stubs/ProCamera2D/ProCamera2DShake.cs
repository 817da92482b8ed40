// Stand-in for ProCamera2D's Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake, a plain holder:
// the camera's shake presets; it keeps the last preset asked for, the strength of the last shake
// asked for by its values until StopShaking, and the constant shake's preset until
// StopConstantShaking. No camera moves.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DShake : MonoBehaviour
    {
        public static ProCamera2DShake Instance => FindObjectOfType<ProCamera2DShake>();

        /// <summary>The preset of the last shake. // host side</summary>
        public string LastPreset { get; private set; }

        /// <summary>The strength of the shake under way, zero when none. // host side</summary>
        public Vector2 ShakeStrength { get; private set; }

        /// <summary>The preset of the constant shake under way, null when none. // host side</summary>
        public string ConstantShakePreset { get; private set; }

        public void Shake(string presetName) => LastPreset = presetName;

        public void Shake(float duration, Vector2 strength, int vibrato, float randomness, float initialAngle, Vector3 rotation,
            float smoothness, bool ignoreTimeScale) => ShakeStrength = strength;

        public void StopShaking() => ShakeStrength = Vector2.zero;

        public void ConstantShake(string presetName) => ConstantShakePreset = presetName;

        public void StopConstantShaking(float duration) => ConstantShakePreset = null;
    }
}
