/*
 * Teleports the player to this object's first child when something enters its trigger, hiding the
 * jump behind a screen fade. TransitionCoroutine orders the steps: freeze and disable gravity,
 * fade in, move the king, restore gravity, hold, fade out, then unfreeze. The freeze is a
 * frame-counted coroutine whose handle is static, so every instance of this component shares it.
 */
using System.Collections;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

[ExecuteAlways]
public class FadeCameraScript : MonoBehaviour
{
    private Character _character;
    private Vector3 positionToTp;
    private GameObject _kingObject;
    private static Coroutine _freezeCoroutine;

    public float transitionDuration = 1f;
    public bool DrawGizmos;

    private void Start()
    {
        _kingObject = KingVariables._theKing;
    }

    /// <summary>
    /// There is no tag check, so any collider entering starts a transition; the destination is read
    /// from child 0 at that moment.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        positionToTp = gameObject.transform.GetChild(0).transform.position;
        _character = KingVariables._Character;
        StartCoroutine(TransitionCoroutine());
    }

    /// <summary>
    /// With transitionDuration 1 the king moves after 1 s, the fade out starts 4 s later and
    /// control returns 0.5 s after that, 5.5 s in all; with 0 both fades and their waits are
    /// skipped.
    /// </summary>
    private IEnumerator TransitionCoroutine()
    {
        FreezeKing();
        GravityOff();
        if (transitionDuration != 0f)
        {
            MMFadeInEvent.Trigger(transitionDuration, MMTween.MMTweenCurve.LinearTween);
            yield return new WaitForSeconds(transitionDuration);
        }


        _kingObject.transform.position = positionToTp;
        GravityOn();

        if (transitionDuration != 0f)
        {
            yield return new WaitForSeconds(transitionDuration * 4f);
            MMFadeOutEvent.Trigger(transitionDuration, MMTween.MMTweenCurve.LinearTween);
        }

        yield return new WaitForSeconds(transitionDuration / 2);

        UnFreezeKing();
    }

    /// <summary>
    /// Stopping the stored coroutine first keeps a single freeze loop behind this handle.
    /// </summary>
    public void FreezeKing()
    {
        if (_freezeCoroutine != null)
        {
            StopCoroutine(_freezeCoroutine);
        }

        _freezeCoroutine = StartCoroutine(FreezeKingCoroutine());
    }

    /// <summary>
    /// The state is reapplied on every one of frames updates (30 by default, counted in frames, not
    /// seconds) so that dash, movement and invulnerability can't slip back; the full force is
    /// zeroed on the first frame only and the horizontal force on each frame.
    /// </summary>
    private IEnumerator FreezeKingCoroutine(int frames = 30)
    {
        for (var i = 0; i < frames; i++)
        {
            if (KingVariables._Character._animator.GetCurrentAnimatorStateInfo(0).IsName("Dashing"))
            {
                KingVariables._characterDash.StopDash();
            }

            KingVariables._Character.ConditionState.ChangeState(CharacterStates.CharacterConditions.ControlledMovement);
            if (i == 0)
            {
                KingVariables._Character._controller.SetForce(Vector2.zero);
            }

            KingVariables._Character._controller.SetHorizontalForce(0);
            KingVariables._characterHorizontalMovement.FullyDisableHorizontalMovementController();
            KingVariables._health.Invulnerable = true;
            yield return null;
        }
    }

    /// <summary>
    /// Stops the freeze loop before restoring state, so that loop can't disable movement again on a
    /// later frame.
    /// </summary>
    public void UnFreezeKing()
    {
        if (_freezeCoroutine != null)
        {
            StopCoroutine(_freezeCoroutine);
        }

        KingVariables._Character.ConditionState.ChangeState(CharacterStates.CharacterConditions.Normal);
        KingVariables._characterHorizontalMovement.EnableHorizontalMovementController();
        KingVariables._health.Invulnerable = false;
    }

    protected virtual void OnDrawGizmos()
    {
        if (!DrawGizmos)
        {
            return;
        }

        Gizmos.color = new Color(0, 1, 0);
        Gizmos.DrawWireSphere(transform.position, 1);
        // Like the transition, this needs a child at index 0.
        Gizmos.DrawLine(transform.position, gameObject.transform.GetChild(0).transform.position);
        Gizmos.color = new Color(0, 0, 1);
        Gizmos.DrawWireSphere(gameObject.transform.GetChild(0).transform.position, 0.5f);
    }

    public void GravityOn()
    {
        KingVariables._corgiController.GravityActive(true);
    }
    public void GravityOff()
    {
        KingVariables._corgiController.GravityActive(false);
    }
}
