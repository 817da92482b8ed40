/*
 * Sets the GameManager's introFreeze flag at Start.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class IntroFreezeTrue : MonoBehaviour
{
    void Start()
    {

        PersistentSingleton<GameManager>.Instance.introFreeze = true;
    }
}
