/*
 * Fungus flowchart command that asks QuestManager for the chosen quest's current stage, stores it
 * in an integer variable, then continues the block.
 */
using Fungus;
using UnityEngine;

[CommandInfo("QuestSystem",
    "Get Quest Current Stage",
    "Store in a variable the current stage of a quest.")]
public class GetQuestStage : Command
{
    [SerializeField]
    private QuestManager.QuestId questId;

    [VariableProperty(typeof(IntegerVariable))] [SerializeField]
    protected IntegerVariable storeVariable;

    public override void OnEnter()
    {
        storeVariable.Value = QuestManager.Instance.GetQuestStage(questId);
        Continue();
    }
}
