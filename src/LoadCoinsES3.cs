/*
 * Fungus command that reads a saved integer by key into a Fungus integer variable, then continues
 * the block.
 */
using Fungus;
using UnityEngine;

[CommandInfo("QuestSystem",
    "Load Coins ES3",
    "Store in a variable the current coins.")]
public class LoadCoinsES3 : Command
{
    [SerializeField] private string ES3VariableName;

    [VariableProperty(typeof(IntegerVariable))] [SerializeField]
    protected IntegerVariable storeVariable;

    public override void OnEnter()
    {
        // When the key is missing, the variable keeps its current value rather than being reset to
        // 0.
        if (ESAsync.KeyExists(ES3VariableName))
            storeVariable.Value = ESAsync.Load<int>(ES3VariableName, 0);
        Continue();
    }
}
