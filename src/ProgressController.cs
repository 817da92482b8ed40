using UnityEngine;

/// <summary>
/// The player's statistics, saved in the slot. The static Progress points at the most recently
/// enabled instance.
/// </summary>
public class ProgressController : MonoBehaviour
{
    public static ProgressController Progress;

    private void OnEnable()
    {
        Progress = this;
    }

    /// <summary>Counts one more heal.</summary>
    public void AddHealCounter()
    {
        ESAsync.Save("Progress.healCounter", ESAsync.Load("Progress.healCounter", 0) + 1);
    }

    /// <summary>Records that the boss of that number was defeated.</summary>
    public void saveBossDefeated(int bossId)
    {
        ESAsync.Save("Progress.bossDefeated" + bossId, true);
    }
}
