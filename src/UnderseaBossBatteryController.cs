using UnityEngine;

/// <summary>
/// The battery of one phase of the undersea core, shown beside it: on while its phase lasts, flashing
/// at each hit on the core, and destroyed when the phase ends. The animator's "status" is 1 while on
/// and 2 once destroyed; "hit" triggers the flash.
/// </summary>
public class UnderseaBossBatteryController : MonoBehaviour
{
    private static readonly int AnimatorStatus = Animator.StringToHash("status");
    private static readonly int AnimatorHit = Animator.StringToHash("hit");

    [SerializeField] private Animator animator;

    public void Enable()
    {
        animator.SetInteger(AnimatorStatus, 1);
    }

    public void Damage()
    {
        animator.SetTrigger(AnimatorHit);
    }

    public void Destroy()
    {
        animator.SetInteger(AnimatorStatus, 2);
    }
}
