/*
 * Fungus command that saves a Fungus boolean variable's current value under the given key, then
 * continues the block; LoadFungusVariableES3 reads such a key back.
 */
using Fungus;
using UnityEngine;

[CommandInfo("QuestSystem",
    "Save Fungus Variable ES3",
    "Set the current stage of a quest.")]
public class SaveFungusVariableES3 : Command
{
    [SerializeField] protected string ES3VariableName;

    [VariableProperty(typeof(BooleanVariable))] [SerializeField]
    protected BooleanVariable updateVariable;

    public override void OnEnter()
    {
        ESAsync.Save(ES3VariableName, updateVariable.Value);
        Continue();
    }
}
