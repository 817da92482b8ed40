/*
 * Fungus command that copies the HasSoul flag from the shared KingVariables soul object into a
 * boolean variable, then continues the block.
 */
using Fungus;
using UnityEngine;

[CommandInfo("QuestSystem",
    "Load Has Soul",
    "Store in a variable if king has soul.")]
public class LoadHasSoul : Command
{
    [VariableProperty(typeof(BooleanVariable))] [SerializeField]
    protected BooleanVariable storeVariable;

    public override void OnEnter()
    {
        storeVariable.Value = KingVariables._characterSoul.HasSoul;
        Continue();
    }
}
