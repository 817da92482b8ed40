using System.Collections;
using UnityEngine;

/// <summary>
/// Animator helpers for the bosses' coroutines.
/// </summary>
public static class AnimatorUtilities
{
    /// <summary>
    /// Sets the integer, then waits until the clip that it starts on the layer has played: one frame
    /// for the animator to enter the new state, then that state's length.
    /// </summary>
    public static IEnumerator SetIntAndWait(this Animator animator, int layer, int parameterHash, int value)
    {
        animator.SetInteger(parameterHash, value);
        yield return null;
        yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(layer).length);
    }
}
