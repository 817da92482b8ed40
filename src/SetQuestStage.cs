/*
 * Fungus command that sets a quest's stage in QuestManager to a fixed inspector value, can mirror
 * that value into an integer variable, then continues the block.
 */
using Fungus;
using UnityEngine;

[CommandInfo("QuestSystem",
    "Set Quest Current Stage",
    "Set the current stage of a quest.")]
public class SetQuestStage : Command
{
    [SerializeField]
    private QuestManager.QuestId questId;

    [SerializeField] private int stage;

    [VariableProperty(typeof(IntegerVariable))] [SerializeField]
    protected IntegerVariable updateVariable;

    public override void OnEnter()
    {
        QuestManager.Instance.SetQuestStage(questId, stage);

        // The variable is optional; when it is unassigned, only QuestManager is updated.
        if (updateVariable)
            updateVariable.Value = stage;

        Continue();
    }
}
