using System;
using MoreMountains.CorgiEngine;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: plays Unity's part and no more. It builds the game's first scenes, steps the engine,
/// drives the title menu as a player would (the Start button, slot 2, Submit, the Hard button) and
/// prints what it sees. The saves go to GAME_DATA_PATH (else a folder under the temp folder); run
/// again on the same folder, it continues the saved game.
/// </summary>
public static class Program
{
    private const int SubmitActionId = 16;
    private const int Slot = 2;

    public static void Main()
    {
        Console.WriteLine($"Saves in {Application.persistentDataPath}");
        Scenes.Start();
        Engine.Run(0.5f);
        var menu = UnityEngine.Object.FindObjectOfType<MainMenuController>();
        Console.WriteLine($"Scene {SceneManager.GetActiveScene().name}, language {GameManager.Instance.gameLanguage}");

        // The Start button, then slot 2 gets the focus (its select event) once the file menu is in.
        menu.GoToFileMenu();
        Engine.Run(1.6f);
        menu.ChangeSelectedFile(Slot);
        menu.GetComponent<FileAnimatorController>().HFile2();
        bool saved = ESAsync.SlotExists(Slot);
        Console.WriteLine(saved ? $"Slot {Slot} holds a saved game: continue" : $"Slot {Slot} is empty: new game at Hard");

        Press(SubmitActionId);
        if (saved) Press(SubmitActionId);
        else menu.StartNewGame(2);
        Engine.Run(4.5f);

        GameManager game = GameManager.Instance;
        Console.WriteLine($"Scene {SceneManager.GetActiveScene().name}, slot {ESAsync.CurrentSlot} ({game.ActualFileName})");
        Console.WriteLine($"Saved: scene {ESAsync.Load("ActualSceneName", "")}, difficulty {ESAsync.Load("difficulty", Difficulty.Normal)}, hearts {ESAsync.Load("nHearts", 0)}");
        Console.WriteLine($"Loaded: difficulty {game._difficulty}, coins {game.currentCoins}, level {game.currentPlayerLevel}, King at {KingVariables._theKing.transform.position}");
    }

    /// <summary>A press of the action's button, for one frame.</summary>
    private static void Press(int actionId)
    {
        Player player = ReInput.players.GetPlayer(0);
        player.SetButton(actionId, true);
        Engine.Step();
        player.SetButton(actionId, false);
    }
}
