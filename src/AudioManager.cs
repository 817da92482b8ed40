using DG.Tweening;
using UnityEngine;

/// <summary>
/// The game's sound: here, the scene's ambient track, which PlayAmbient plays again, its volume rising
/// over the fade given (a negative fade: the default one).
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance { get; private set; }

    [SerializeField] private AudioSource ambientSource;
    [SerializeField] private float ambientVolume = 1f;
    [SerializeField] private float defaultFadeDuration = 1f;

    private void Awake() => Instance = this;

    public void PlayAmbient(float fadeDuration)
    {
        ambientSource.volume = 0f;
        ambientSource.Play();
        DOVirtual.Float(0f, ambientVolume, fadeDuration < 0f ? defaultFadeDuration : fadeDuration, v => ambientSource.volume = v);
    }
}
