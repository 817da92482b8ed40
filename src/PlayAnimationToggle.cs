/*
 * Public entry points that start this object's animation and freeze or release the player
 * character.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains.CorgiEngine;
using UnityEngine;

public class PlayAnimationToggle : MonoBehaviour
{
    private Animator animacion;
    /// <summary>
    /// Hashed once so later SetInteger calls skip the string lookup.
    /// </summary>
    private static readonly int Status = Animator.StringToHash("status");
    private ProCamera2DCinematics _proCameracinematics;

    private void Awake()
    {
        animacion = GetComponent<Animator>();
    }

    public void PlayAnimation()
    {
        animacion.SetInteger(Status,1);
    }

    public void FreezePlayer()
    {
        // Checks the current state on layer 0 by name; a running dash is stopped before control is
        // taken.
        if (KingVariables._Character.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Dashing"))
        {
            KingVariables._Character.GetComponent<CharacterDash>().StopDash();
        }
        // ControlledMovement together with zero force halts the character; UnFreezePlayer gives
        // control back by returning to Normal.
        KingVariables._Character.ConditionState.ChangeState(CharacterStates.CharacterConditions.ControlledMovement);
        KingVariables._Character._controller.SetForce(Vector2.zero);
    }
    
    public void UnFreezePlayer()
    {
        KingVariables._Character.ConditionState.ChangeState(CharacterStates.CharacterConditions.Normal);
    }
    
    
}
