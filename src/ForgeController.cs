/*
 * Starts the SoundManager's Forge background music about 0.01 seconds after this object starts,
 * through a short coroutine.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using System.Collections;
using UnityEngine;

public class ForgeController : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(StartMusic());
    }

    private IEnumerator StartMusic()
    {
        yield return new WaitForSeconds(0.01f);
        StartCoroutine(PersistentSingleton<SoundManager>.Instance.PlayBackgroundMusic(PersistentSingleton<SoundManager>.Instance.Forge, 0f));
    }
}
