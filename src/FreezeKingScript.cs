using MoreMountains.CorgiEngine;
using UnityEngine;

/// <summary>
/// Freezes the King while a power-up or a cutscene plays: he takes no input and no damage, and his
/// gravity can be switched off and on.
/// </summary>
public class FreezeKingScript : MonoBehaviour
{
    public void FreezeKing()
    {
        KingVariables._Character.ConditionState.ChangeState(CharacterStates.CharacterConditions.ControlledMovement);
        KingVariables._health.Invulnerable = true;
    }

    public void UnFreezeKing()
    {
        KingVariables._Character.ConditionState.ChangeState(CharacterStates.CharacterConditions.Normal);
        KingVariables._health.Invulnerable = false;
    }

    /// <summary>FreezeKing, for callers without the script at hand.</summary>
    public static void FreezeKingStatic()
    {
        KingVariables._Character.ConditionState.ChangeState(CharacterStates.CharacterConditions.ControlledMovement);
        KingVariables._health.Invulnerable = true;
    }

    /// <summary>UnFreezeKing, for callers without the script at hand.</summary>
    public static void UnFreezeKingStatic()
    {
        KingVariables._Character.ConditionState.ChangeState(CharacterStates.CharacterConditions.Normal);
        KingVariables._health.Invulnerable = false;
    }

    public void GravityOff() => KingVariables._corgiController.GravityActive(false);

    public void GravityOn() => KingVariables._corgiController.GravityActive(true);

    public static void GravityOffStatic() => KingVariables._corgiController.GravityActive(false);

    public static void GravityOnStatic() => KingVariables._corgiController.GravityActive(true);
}
