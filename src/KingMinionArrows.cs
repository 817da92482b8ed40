/*
 * Mirrors the bow state onto three arrow animators each frame. Each animator stands for one
 * cooldown slot: it is shown when that slot has reached 1 and the bow is not in the dark. Every
 * visible one shows the same arrow type. Index 2 for a blood arrow takes priority. Otherwise 3 is
 * used when slot 0 is selected and the dark arrow can be used, and 4 when slot 1 is selected and
 * GhostArrow is acquired; otherwise the selected index is used.
 */
using UnityEngine;

public class KingMinionArrows : MonoBehaviour
{
    [SerializeField]
    private Animator[] arrowsAnimators;
    
    private static readonly int Visible = Animator.StringToHash("visible");
    private static readonly int Arrow = Animator.StringToHash("arrow");
    private BowController _bowController;

    private void Start()
    {
        _bowController = KingVariables._bowController;
    }

    private void Update()
    {
        // A blood arrow in use, or one being taken, overrides every other choice.
        int selectedArrow = _bowController.SelectedArrowIndex;
        if (_bowController.BloodArrow || _bowController._gettingBloodArrow)
            selectedArrow = 2;
        else if (_bowController.SelectedArrowIndex == 0 && _bowController.CanUseDarkArrow)
            selectedArrow = 3;
        else if (_bowController.SelectedArrowIndex == 1 && KingPerks.Perks[KingPerks.PerkId.GhostArrow].Acquired)
            selectedArrow = 4;

        // Animators past the number of cooldown slots are hidden. The array needs at least three
        // entries.
        if (_bowController.CoolDowns.Length != 0)
        {
            // A cooldown value of 1 or more means the slot is ready.
            bool visible = !_bowController.InsideDark && _bowController.CoolDowns[0] >= 1f;
            arrowsAnimators[0].SetBool(Visible, visible);
            arrowsAnimators[0].SetInteger(Arrow, selectedArrow);
        }
        else arrowsAnimators[0].SetBool(Visible, false);

        if (_bowController.CoolDowns.Length > 1)
        {
            bool visible = !_bowController.InsideDark && _bowController.CoolDowns[1] >= 1f;
            arrowsAnimators[1].SetBool(Visible, visible);
            arrowsAnimators[1].SetInteger(Arrow, selectedArrow);
        }
        else arrowsAnimators[1].SetBool(Visible, false);

        if (_bowController.CoolDowns.Length > 2)
        {
            bool visible = !_bowController.InsideDark && _bowController.CoolDowns[2] >= 1f;
            arrowsAnimators[2].SetBool(Visible, visible);
            arrowsAnimators[2].SetInteger(Arrow, selectedArrow);
        }
        else arrowsAnimators[2].SetBool(Visible, false);
    }
}
