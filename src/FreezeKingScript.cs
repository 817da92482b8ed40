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
        FreezeKingStatic();
    }

    public void UnFreezeKing()
    {
        UnFreezeKingStatic();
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

    public void GravityOff()
    {
        GravityOffStatic();
    }

    public void GravityOn()
    {
        GravityOnStatic();
    }

    public static void GravityOffStatic()
    {
        KingVariables._corgiController.GravityActive(false);
    }

    public static void GravityOnStatic()
    {
        KingVariables._corgiController.GravityActive(true);
    }
}
