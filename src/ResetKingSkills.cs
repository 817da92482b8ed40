using System.Collections;
using UnityEngine;

/// <summary>
/// Sits on the GameManager object and gives the King the skills that the save slot holds: on each
/// load of the persistent data, once the King of the new scene exists.
/// </summary>
public class ResetKingSkills : MonoBehaviour
{
    public IEnumerator ResetSkillCoroutine()
    {
        yield return new WaitUntil(() => KingVariables._theKing != null);
        LoadSkills();
    }

    /// <summary>The healing loads and resource saved by CharacterHealing.</summary>
    public void LoadSkills()
    {
        CharacterHealing healing = KingVariables._theKing.GetComponentInChildren<CharacterHealing>();
        if (healing == null) return;
        healing.MaxHealingLoads = ESAsync.Load("CharacterHealing.MaxLoads", healing.MaxHealingLoads);
        healing.CurrentHealingLoads = ESAsync.Load("CharacterHealing.CurrentLoads", healing.CurrentHealingLoads);
        healing.CurrentHealingResource = ESAsync.Load("CharacterHealing.Resource", healing.CurrentHealingResource);
    }
}
