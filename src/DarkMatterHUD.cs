using System.Collections;
using UnityEngine;

/// <summary>
/// The dark matter bar of the HUD: it shows itself, or the level-up state, for a while.
/// </summary>
public class DarkMatterHUD : MonoBehaviour
{
    private static readonly int LevelUpParameter = Animator.StringToHash("LevelUp");
    private static readonly int ShowParameter = Animator.StringToHash("Show");

    [SerializeField] private Animator animator;

    public void LevelUp(float seconds)
    {
        StartCoroutine(SetFor(LevelUpParameter, seconds));
    }

    /// <summary>Shows the bar for a while.</summary>
    public void ShowHud(float seconds)
    {
        StartCoroutine(SetFor(ShowParameter, seconds));
    }

    private IEnumerator SetFor(int parameter, float seconds)
    {
        animator.SetBool(parameter, true);
        yield return new WaitForSeconds(seconds);
        animator.SetBool(parameter, false);
    }
}
