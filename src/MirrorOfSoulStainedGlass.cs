/*
 * Shows the stained-glass pieces the player has collected and hands out rewards when the piece
 * count crosses set thresholds. Awake restores pieces saved as true, while CheckForNewPieces
 * reveals pieces whose save key exists, saves them and reports the result to a Fungus flowchart.
 * GiveRewards is then called with that count.
 */
using Cinemachine;
using Fungus;
using MoreMountains.Feedbacks;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Playables;
using System.Linq;

public class MirrorOfSoulStainedGlass : MonoBehaviour
{
    [SerializeField] private Animator[] pieces;
    [SerializeField] private Reward[] rewards;
    [SerializeField] private Flowchart keeperFlowchart;
    
    /// <summary>
    /// Counts the pieces already rewarded; only Awake and GiveRewards change it, and
    /// CheckForNewPieces does not.
    /// </summary>
    private int _currentPieces;
    
    private static readonly int AnimatorAppear = Animator.StringToHash("Appear");
    private static readonly int AnimatorPieceOn = Animator.StringToHash("PieceOn");

    private void Awake()
    {
        for (var i = 0; i < pieces.Length; i++)
        {
            var lPiece = pieces[i];
            // Piece i uses key StainedGlass{i+1}, so index 0 maps to StainedGlass1.
            if (!ESAsync.Load($"StainedGlass{i+1}", false)) continue;
            lPiece.gameObject.SetActive(true);
            lPiece.SetBool(AnimatorPieceOn, true);
            _currentPieces++;
        }
    }

    public void CheckForNewPieces()
    {
        var newPi = 0; //New Pieces

        for (var i = 0; i < pieces.Length; i++)
        {
            var lPiece = pieces[i];
            // Only the key's existence is checked, not its stored value, and pieces that are
            // already active are skipped.
            if (lPiece.gameObject.activeInHierarchy || !ESAsync.KeyExists($"StainedGlass{i + 1}")) continue;
            lPiece.gameObject.SetActive(true);
            lPiece.SetTrigger(AnimatorAppear);
            newPi++;
            ESAsync.Save($"StainedGlass{i + 1}", true);
        }

        var rewardStatus = false;
        var newCurrentPieces = _currentPieces + newPi;

        // A reward qualifies when current < piecesAmount <= current + new; for example, with 2
        // held and 3 new, thresholds 3 and 5 qualify and 2 and 6 do not.
        foreach (var reward in rewards.OrderBy(r => r.piecesAmount).Where(r => r.piecesAmount > _currentPieces && !(r.piecesAmount > newCurrentPieces)))
            rewardStatus = true;

        keeperFlowchart.SetBooleanVariable("RewardStatus", rewardStatus);
        keeperFlowchart.SetIntegerVariable("NewPieces", newPi);
    }
    /// <summary>
    /// newPi should be the NewPieces value set earlier, or the reward window and the saved counter
    /// will drift.
    /// </summary>
    public void GiveRewards(int newPi)
    {
        var newCurrentPieces = _currentPieces + newPi;

        foreach (var reward in rewards.OrderBy(r => r.piecesAmount).Where(r => r.piecesAmount > _currentPieces && !(r.piecesAmount > newCurrentPieces)))
            reward.rewardFeedbacks?.PlayFeedbacks();
        
        // Moving the base forward means later calls cannot replay these rewards.
        _currentPieces = newCurrentPieces;
        ESAsync.Save("StainedGlassCounter", newCurrentPieces);
    }
    
    [System.Serializable]
    private class Reward
    {
        public int piecesAmount;
        public MMFeedbacks rewardFeedbacks;
    }
}
