/*
 * Starts the SoundManager's TempleOfTheKings track as looping background music shortly after this
 * object starts.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using System.Collections;
#pragma warning disable 0618
public class TempleOutsideController : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(StartMusic());
    }

    IEnumerator StartMusic()
    {
        // Moves the SoundManager call out of Start into a later frame.
        yield return new WaitForSeconds(0.01f);
        StartCoroutine(SoundManager.Instance.PlayBackgroundMusic(SoundManager.Instance.TempleOfTheKings, 0f, true, loop: true));
    }
}
