// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.SoundManager: the game's volumes (the
// ambient and dialog volumes are the game's own) and the background music it keeps playing; no sound
// is heard. The game's own: the levels' music clips, PlayBackgroundMusic taking a clip, and the
// coroutines that stop the music and fade an ambient source to a volume.
using System.Collections;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class SoundManager : PersistentSingleton<SoundManager>
    {
        public float MusicVolume = 0.3f;
        public float SfxVolume = 1f;
        public float AmbientVolume = 1f;
        public float DialogVolume = 1f;

        public AudioClip Forge;
        public AudioClip TempleOfTheKings;

        /// <summary>The music playing, null when none. // host side</summary>
        public AudioClip BackgroundMusic { get; private set; }

        public bool BackgroundMusicLoops { get; private set; }

        /// <summary>Plays the clip as the background music, in place of the one before (a fade, over
        /// the duration, is not heard here).</summary>
        public IEnumerator PlayBackgroundMusic(AudioClip music, float fadeDuration, bool fade = false, bool loop = true)
        {
            BackgroundMusic = music;
            BackgroundMusicLoops = loop;
            yield break;
        }

        public IEnumerator StopBackgroundMusic(bool fade)
        {
            BackgroundMusic = null;
            yield break;
        }

        /// <summary>Takes the source's volume to the volume over the duration.</summary>
        public IEnumerator FadeAmbients(AudioSource source, float duration, float volume)
        {
            float start = source.volume;
            for (float t = 0f; t < duration; t += Time.deltaTime)
            {
                source.volume = Mathf.Lerp(start, volume, t / duration);
                yield return null;
            }
            source.volume = volume;
        }
    }
}
