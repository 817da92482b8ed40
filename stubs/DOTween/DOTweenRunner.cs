// Stand-in for the hidden object through which DOTween ticks its tweens each frame.
using UnityEngine;

namespace DG.Tweening
{
    public sealed class DOTweenRunner : MonoBehaviour
    {
        private void Awake() => DontDestroyOnLoad(gameObject);

        private void FixedUpdate() => Tween.TickAll(Time.deltaTime, true);

        private void Update() => Tween.TickAll(Time.deltaTime, false);

        private void OnDestroy() => Tween.KillAll();
    }
}
