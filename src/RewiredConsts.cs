/// <summary>
/// The game's Rewired constants, exported from its input settings: the class of the action ids,
/// which the inspector's action pickers list.
/// </summary>
public static class RewiredConsts
{
    public static class Action
    {
    }
}
