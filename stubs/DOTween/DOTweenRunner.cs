// Stand-in for the hidden object through which DOTween ticks its tweens each frame.
using UnityEngine;

namespace DG.Tweening
{
    public sealed class DOTweenRunner : MonoBehaviour
    {
        private void Awake() => DontDestroyOnLoad(gameObject);

        private void Update() => Tween.TickAll(Time.deltaTime);

        private void OnDestroy() => Tween.KillAll();
    }
}
