using UnityEngine;

/// <summary>
/// The healing resource of the HUD; it shows the blood that falls while the loads are broken.
/// </summary>
public class HealingAbilityHUD : MonoBehaviour
{
    [SerializeField] private Animator animator;

    public void FallBlood()
    {
        animator.SetTrigger("FallBlood");
    }
}
