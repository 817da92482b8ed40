using UnityEngine;

/// <summary>
/// What a boss's feedbacks and sequences do to the King: freezing him stops his control and his
/// damage until the scene releases him.
/// </summary>
public class FeedbacksUtils : MonoBehaviour
{
    public void FreezeKing()
    {
        FreezeKingScript.FreezeKingStatic();
    }
}
