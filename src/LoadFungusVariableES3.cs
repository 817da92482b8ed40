/*
 * Fungus command that copies a saved boolean, looked up by key, into a Fungus boolean variable,
 * then continues the block.
 */
using Fungus;
using UnityEngine;

[CommandInfo("QuestSystem",
    "Load Fungus Variable ES3",
    "Store in a variable the current stage of a quest.")]
public class LoadFungusVariableES3 : Command
{
    [SerializeField] private string ES3VariableName;

    [VariableProperty(typeof(BooleanVariable))] [SerializeField]
    protected BooleanVariable storeVariable;

    public override void OnEnter()
    {
        // A missing key leaves the variable unchanged, so it keeps whatever value the flowchart
        // already gave it.
        if (ESAsync.KeyExists(ES3VariableName))
            storeVariable.Value = ESAsync.Load<bool>(ES3VariableName, false);
        Continue();
    }
}
