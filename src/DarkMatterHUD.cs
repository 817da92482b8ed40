using System.Collections;
using UnityEngine;

/// <summary>
/// The dark matter bar of the HUD; on a level up it shows the level-up state for a while.
/// </summary>
public class DarkMatterHUD : MonoBehaviour
{
    private static readonly int LevelUpParameter = Animator.StringToHash("LevelUp");

    [SerializeField] private Animator animator;

    public void LevelUp(float seconds) => StartCoroutine(LevelUpCoroutine(seconds));

    private IEnumerator LevelUpCoroutine(float seconds)
    {
        animator.SetBool(LevelUpParameter, true);
        yield return new WaitForSeconds(seconds);
        animator.SetBool(LevelUpParameter, false);
    }
}
