using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The game's sound: here, the scene's ambient track, which PlayAmbient plays again, its volume rising
/// over the fade given (a negative fade: the default one); and the clips played on their own sources,
/// known by the id PlayClip gives (0: none), until StopClipAndDestroy fades one out and removes it.
/// ScaleAmbient and ScaleSfx bring the ambient track and the scalable clips to their volume times a
/// scale over a fade (a negative fade: the default one), as the bow's aim ducks them.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public enum AudioType
    {
        Sfx
    }

    public static AudioManager Instance { get; private set; }

    private readonly Dictionary<int, AudioSource> _clips = new Dictionary<int, AudioSource>();
    private readonly Dictionary<int, float> _scalableVolumes = new Dictionary<int, float>();
    private int _lastClipId;
    private float _ambientScale = 1f, _sfxScale = 1f;
    private Tween _ambientScaling, _sfxScaling;

    [SerializeField] private AudioSource ambientSource;
    [SerializeField] private float ambientVolume = 1f;
    [SerializeField] private float defaultFadeDuration = 1f;

    private void Awake()
    {
        Instance = this;
    }

    public void PlayAmbient(float fadeDuration)
    {
        ambientSource.volume = 0f;
        ambientSource.Play();
        DOVirtual.Float(0f, ambientVolume, fadeDuration < 0f ? defaultFadeDuration : fadeDuration, v => ambientSource.volume = v);
    }

    /// <summary>Plays the clip at its pitch on a source of its own, its volume rising over the fade
    /// in, and with destroyOnEnd removes it when the clip ends; the other flags and the times are
    /// the entry's settings (not heard here).</summary>
    public int PlayClip(AudioType type, AudioClip clip, bool loop, bool stoppable, bool pausable, bool mutable, bool scalable,
        float volume, float pitch, float fadeIn, float startTime, float duration, bool destroyOnEnd)
    {
        var clipObject = new GameObject(type + " " + (_lastClipId + 1));
        clipObject.transform.SetParent(transform, false);
        AudioSource source = clipObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.pitch = pitch;
        source.loop = loop;
        source.Play();
        DOVirtual.Float(0f, scalable ? volume * _sfxScale : volume, fadeIn, v => source.volume = v);
        int id = ++_lastClipId;
        _clips[id] = source;
        if (scalable)
        {
            _scalableVolumes[id] = volume;
        }
        if (destroyOnEnd && !loop)
        {
            DOVirtual.DelayedCall(clip.length / pitch, () => StopClipAndDestroy(type, id, 0f));
        }
        return id;
    }

    /// <summary>The source the clip plays on; null for an unknown id.</summary>
    public AudioSource GetClip(int id)
    {
        return _clips.TryGetValue(id, out AudioSource source) ? source : null;
    }

    public void StopClipAndDestroy(AudioType type, int id, float fadeOut)
    {
        if (!_clips.Remove(id, out AudioSource source)) return;
        _scalableVolumes.Remove(id);
        DOVirtual.Float(source.volume, 0f, fadeOut, v => source.volume = v).OnComplete(() => Destroy(source.gameObject));
    }

    public void ScaleAmbient(float scale, float duration)
    {
        _ambientScaling?.Kill();
        _ambientScaling = DOVirtual.Float(_ambientScale, scale, duration < 0f ? defaultFadeDuration : duration, v =>
        {
            _ambientScale = v;
            ambientSource.volume = ambientVolume * v;
        });
    }

    public void ScaleSfx(float scale, float duration)
    {
        _sfxScaling?.Kill();
        _sfxScaling = DOVirtual.Float(_sfxScale, scale, duration < 0f ? defaultFadeDuration : duration, v =>
        {
            _sfxScale = v;
            foreach (KeyValuePair<int, float> clip in _scalableVolumes)
            {
                _clips[clip.Key].volume = clip.Value * v;
            }
        });
    }
}
