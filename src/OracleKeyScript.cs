/*
 * Rebuilds the oracle's eye from saved flags and spends collected oracle keys. Start counts which
 * of three key flags and three used-key flags exist, then sets the animator for the used keys and
 * for the portal. It also disables this object's collider once all held keys are used and the
 * oracle has been talked to. CheckOracleKeys plays an appear trigger for each unspent key, saves
 * used flags and leaves the level once the third key is spent.
 */
using System.Collections;
using MoreMountains.CorgiEngine;
using UnityEngine;
using Fungus;

public class OracleKeyScript : MonoBehaviour
{
    [SerializeField] private Animator oracleEyeAnimator;
    [SerializeField] private BoxCollider2D portalCollider;
    [SerializeField] private GoToLevelEntryPoint _goToLevelEntryPoint;
    /// <summary>
    /// Both counts are rebuilt from saved keys in Start and range from 0 to 3.
    /// </summary>
    private int nOracleKeys;
    private int nOracleKeysUsed;

    void Start()
    {
        if (ESAsync.KeyExists("FirstOracleKey"))
        {
            nOracleKeys++;
        }
        if (ESAsync.KeyExists("SecondOracleKey"))
        {
            nOracleKeys++;
        }
        if (ESAsync.KeyExists("ThirdOracleKey"))
        {
            nOracleKeys++;
        }
        if (ESAsync.KeyExists("FirstOracleKeyUsed"))
        {
            nOracleKeysUsed++;
        }
        if (ESAsync.KeyExists("SecondOracleKeyUsed"))
        {
            nOracleKeysUsed++;
        }
        if (ESAsync.KeyExists("ThirdOracleKeyUsed"))
        {
            nOracleKeysUsed++;
        }
        if (nOracleKeysUsed == 3)
        {
            portalCollider.enabled = true;
            oracleEyeAnimator.SetBool("Portal", true);
        }
        // Sets Key1 up to KeyN for N used keys, e.g. two used keys set Key1 and Key2.
        for (int i = 1; i <= nOracleKeysUsed; i++)
        {
            oracleEyeAnimator.SetBool("Key" + i, true);
        }
        if (nOracleKeys-nOracleKeysUsed == 0 && ESAsync.KeyExists("OracleKeyAlreadyTalked"))
        {
            gameObject.GetComponent<BoxCollider2D>().enabled = false;
        }
    }

    public void CheckOracleKeys()
    {
        StartCoroutine(CheckOracleKeysCoroutine());
    }

    private IEnumerator CheckOracleKeysCoroutine()
    {
        // Portal is only set true in Start when all three keys were already used, so on a later
        // visit the king walks straight out.
        if (oracleEyeAnimator.GetBool("Portal"))
        {
            KingVariables._kingAnimator.SetBool("WalkBackground", true);
            yield return new WaitForSeconds(0.5f);
            _goToLevelEntryPoint.GoToNextLevel();
        }
        int temporalKeysToAdd = 0;
        // One trigger per held but unused key, numbered after the used ones: with 3 held and 1
        // used this fires Key2Appear and then Key3Appear, two seconds apart.
        for (int i = 0; i < nOracleKeys-nOracleKeysUsed; i++)
        {
            oracleEyeAnimator.SetTrigger("Key" + (i + nOracleKeysUsed + 1) + "Appear");
            temporalKeysToAdd++;
            yield return new WaitForSeconds(2);
        }
        
        // Used flags are written from the held count, first keys first, so afterwards every held
        // key counts as used.
        if (nOracleKeys == 3)
        {
            ESAsync.Save("FirstOracleKeyUsed", true);
            ESAsync.Save("SecondOracleKeyUsed", true);
            ESAsync.Save("ThirdOracleKeyUsed", true);
        }
        else if (nOracleKeys == 2)
        {
            ESAsync.Save("FirstOracleKeyUsed", true);
            ESAsync.Save("SecondOracleKeyUsed", true);
        }
        else if (nOracleKeys == 1)
        {
            ESAsync.Save("FirstOracleKeyUsed", true);
        }
        nOracleKeysUsed += temporalKeysToAdd;
        if (nOracleKeysUsed == 3)
        {
            oracleEyeAnimator.SetTrigger("PortalOpen");
            yield return new WaitForSeconds(3f);
            KingVariables._kingAnimator.SetBool("WalkBackground", true);
            yield return new WaitForSeconds(0.5f);
            // Without the saved Cinematic4Done flag the player goes to StoryAnimations04 at entry
            // 0 instead.
            if (ESAsync.KeyExists("Cinematic4Done"))
            {
                _goToLevelEntryPoint.GoToNextLevel();
            }
            else
            {
                _goToLevelEntryPoint.GoToNextLevelFromMap("StoryAnimations04", 0);
            }
        }

        // Reached on every path, also after a level change has been requested.
        FreezeKingScript.UnFreezeKingStatic();
    }
}
