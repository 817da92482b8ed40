using System;

/// <summary>
/// One throne, the game's save point: the scene it stands in, the entry point there, and whether
/// the player has discovered it.
/// </summary>
[Serializable]
public class KingThrone
{
    public string sceneName;
    public int entryPointIndex;

    public bool available { get; set; }
}
