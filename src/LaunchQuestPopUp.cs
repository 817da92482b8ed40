/*
 * Fungus command that shows a quest pop-up text, then continues the block.
 */
using Fungus;
using UnityEngine;

[CommandInfo("QuestSystem",
    "Launch Quest PopUp",
    "Launch Quest PopUp")]
public class LaunchQuestPopUp : Command
{
    [SerializeField]
    private QuestManager.QuestId questId;

    [SerializeField]
    private QuestManager.QuestNewUpdatedDone questNewUpdatedDone;

    public override void OnEnter()
    {
        // Passes the enum names as strings; if no QuestInfoText exists in the scene, nothing is
        // shown and the block still continues.
        FindObjectOfType<QuestInfoText>()?.QuestText(questId.ToString(), questNewUpdatedDone.ToString());

        Continue();
    }
}
