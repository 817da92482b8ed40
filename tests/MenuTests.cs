/*
 * Tests that drive the main menu, and the in-game pause menu, inside a real scene. Each test
 * presses Rewired actions for player 0 one frame at a time and advances game time with Engine.Run
 * or Engine.Step. Helpers put state on disk before the menu opens: SavedSlot writes an ES save for
 * a slot, and WritePng writes one-colour PNGs beside it. Tests that need those files write them
 * before calling Menu or FileMenuOnSlot2. The assertions then read the active scene, GameManager
 * fields, files under Application.persistentDataPath, and the integer "status" parameter of the
 * menu animators.
 */
using System.IO;
using System.Linq;
using Hjg.Pngcs;
using MoreMountains.CorgiEngine;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : EngineTest
{
    /// <summary>
    /// Rewired action ids that Press hands to Player.SetButton. The tests rely on each id being the
    /// action its name gives.
    /// </summary>
    private const int Submit = 16, Cancel = 17, Delete = 98, PauseButton = 12, MapButton = 44;

    /// <summary>
    /// Starts the menu scene and gives it 0.1 s of game time so its start-up code has run. It then
    /// returns the scene's MainMenuController, or null if there is none.
    /// </summary>
    private static MainMenuController Menu()
    {
        Scenes.Start();
        Engine.Run(0.1f);
        return Object.FindObjectOfType<MainMenuController>();
    }

    /// <summary>The file menu with slot 2 focused (its select event), as the player leaves it.</summary>
    private static MainMenuController FileMenuOnSlot2()
    {
        MainMenuController menu = Menu();
        menu.GoToFileMenu();
        // Lets 1.6 s of game time pass after GoToFileMenu before a slot is chosen.
        Engine.Run(1.6f);
        menu.ChangeSelectedFile(2);
        menu.GetComponent<FileAnimatorController>().HFile2();
        return menu;
    }

    /// <summary>
    /// Holds the action down for exactly one Engine.Step and then releases it. Two calls in a row
    /// therefore make two separate presses, which the Submit, Submit sequences below need.
    /// </summary>
    private static void Press(int actionId)
    {
        Player player = ReInput.players.GetPlayer(0);
        player.SetButton(actionId, true);
        Engine.Step();
        player.SetButton(actionId, false);
    }

    /// <summary>
    /// Maps a save-relative name to its full path; for example, "Save2/SaveFile.es3" becomes
    /// persistentDataPath/Save2/SaveFile.es3.
    /// </summary>
    private static string Saved(string file) => Path.Combine(Application.persistentDataPath, file);

    /// <summary>A PNG file of one colour, as the game writes thumbnails and fog.</summary>
    private static void WritePng(string path, Color color, int size = 4)
    {
        // A size by size image with 8 bits per channel and no alpha, so every pixel is plain RGB.
        var info = new ImageInfo(size, size, 8, false);
        // The last argument allows an existing file at path to be overwritten.
        PngWriter writer = FileHelper.CreatePngWriter(path, info, true);
        for (int row = 0; row < size; row++)
        {
            var line = new ImageLine(info);
            for (int x = 0; x < size; x++)
                ImageLineHelper.SetPixel(line, x, (int)(color.r * 255), (int)(color.g * 255), (int)(color.b * 255));
            writer.WriteRow(line, row);
        }
        // Closes the writer; the PNG on disk is only complete after this call.
        writer.End();
    }

    private static void SavedSlot(int slot, string scene)
    {
        // Writes slot's save through ESAsync's own API, so the menu finds a saved game there. It
        // stores the scene name, entry point 2 and 120 coins.
        ESAsync.Initialize();
        ESAsync.SetCurrentSlot(slot);
        ESAsync.Save("ActualSceneName", scene);
        ESAsync.Save("ActualSceneEntryPoint", 2);
        ESAsync.Save("Currency.CurrentCoins", 120);
        ESAsync.SaveGame(false);
        // Undoes the Initialize above, so the setup leaves no initialized ESAsync state behind.
        ESAsync.ResetInitialized();
    }

    [Fact]
    public void TheFirstStartTakesTheSystemLanguageAndLaterStartsTheSavedOne()
    {
        // The real system language is kept, and the finally blocks restore it even when an
        // assertion fails.
        SystemLanguage system = Application.systemLanguage;
        Application.systemLanguage = SystemLanguage.Spanish;
        try
        {
            MainMenuController menu = Menu();
            Assert.Equal("Spanish", GameManager.Instance.gameLanguage);
            // Index 1 is the same entry that languageControlsList[1] gives the control mapper on
            // the next line.
            Assert.Equal(1, ESAsync.LoadGlobal("LanguageIndex", 0));
            Assert.Same(menu.languageControlsList[1], menu.controlMapper.language);
            Assert.True(File.Exists(Saved("GlobalSave.es3")));
        }
        finally
        {
            Application.systemLanguage = system;
        }

        // A second, fresh start that keeps the files on disk. With German as the system language
        // it still comes up Spanish, so the saved choice outranks the system language after the
        // first start.
        Engine.Reset();
        ESAsync.ResetInitialized();
        Application.systemLanguage = SystemLanguage.German;
        try
        {
            Menu();
            Assert.Equal("Spanish", GameManager.Instance.gameLanguage);
        }
        finally
        {
            Application.systemLanguage = system;
        }
    }

    [Fact]
    public void ANewGameOnAnEmptySlotSavesItsFirstValuesAndStartsTheNewGameScene()
    {
        MainMenuController menu = FileMenuOnSlot2();

        // Submit on an empty slot opens the difficulty tooltip and disables the file entries while
        // it is open.
        Press(Submit);
        Assert.True(menu.tooltipDifficulty.activeSelf);
        Assert.False(menu.FileSelectables[0].enabled);
        // Difficulty 2 is the one read back as Difficulty.Hard below.
        menu.StartNewGame(2);
        Assert.False(menu.tooltipDifficulty.activeSelf);
        // Gives the scene change 4.2 s of game time to finish.
        Engine.Run(4.2f);

        Assert.Equal(Scenes.Level, SceneManager.GetActiveScene().name);
        Assert.Equal("Save2/SaveFile.es3", GameManager.Instance.ActualFileName);
        Assert.Equal(Difficulty.Hard, GameManager.Instance._difficulty);
        Assert.True(File.Exists(Saved("Save2/SaveFile.es3")));
        // Re-initializes ESAsync on slot 2, so the values below are read back from what the new
        // game wrote.
        ESAsync.ResetInitialized();
        ESAsync.Initialize();
        ESAsync.SetCurrentSlot(2);
        Assert.Equal(Difficulty.Hard, ESAsync.Load("difficulty", Difficulty.Easy));
        Assert.Equal(6, ESAsync.Load("ActualSceneEntryPoint", 0));
        Assert.Equal(4, ESAsync.Load("nHearts", 0));
        // The key is built from the saved scene name; for example, a scene "X" gives
        // "Throne.Discovered.X".
        Assert.True(ESAsync.Load("Throne.Discovered." + ESAsync.Load("ActualSceneName", ""), false));
        Assert.Equal(0, GameManager.Instance.GetPointsOfEntry(Scenes.Level).PointOfEntryIndex);
    }

    [Fact]
    public void ContinuingASlotLoadsItsSceneItsProgressAndItsFog()
    {
        SavedSlot(2, "WOTFTown");
        // The main fog image is red and 4 pixels wide; its backup is blue and 32 pixels wide. The
        // fog texture checked at the end is blue, the backup's colour.
        WritePng(Saved("Save2Fog.png"), new Color(1, 0, 0));
        WritePng(Saved("Save2Fog-bck.png"), new Color(0, 0, 1), 32);
        MainMenuController menu = FileMenuOnSlot2();

        // The first Submit only opens the start tooltip, and Cancel closes it. Of the next two
        // presses, the first reopens it and the second confirms.
        Press(Submit);
        Assert.True(menu.tooltipStart.activeSelf);
        Press(Cancel);
        Assert.False(menu.tooltipStart.activeSelf);
        Press(Submit);
        Press(Submit);
        Engine.Run(4.2f);

        Assert.Equal("WOTFTown", SceneManager.GetActiveScene().name);
        // 120 coins and entry point 2 are the values SavedSlot stored.
        Assert.Equal(120, GameManager.Instance.currentCoins);
        Assert.Equal("Town", GameManager.Instance.CurrentSceneConfig.worldMapZoneName);
        Assert.Equal(2, GameManager.Instance.GetPointsOfEntry("WOTFTown").PointOfEntryIndex);
        Assert.True(ESAsync.Load("StartGameFalling", false));
        Assert.Equal(1, ESAsync.Load("Quest.Quest13", 0));
        // Read fetches a non-public field by name.
        Texture2D fog = menu.Read<Texture2D[]>("save2FogTextures")[0];
        Assert.Equal(new Color(0, 0, 1), fog.GetPixels()[0]);
    }

    [Fact]
    public void DeletingASlotAsksFirstThenRemovesItAndItsFog()
    {
        SavedSlot(2, "Crypt");
        WritePng(Saved("Save2Fog.png"), new Color(1, 0, 0));
        MainMenuController menu = FileMenuOnSlot2();
        // FileSelectables[1] is taken as slot 2's entry, and its file controller is the one
        // checked.
        var slot = menu.FileSelectables[1].GetComponentInParent<MainMenuFileController>();
        Assert.True(slot.Read<GameObject>("savedGameInfo").activeSelf);

        // Delete only opens a confirmation tooltip, and Cancel leaves the save file in place. Only
        // Delete followed by Submit removes it.
        Press(Delete);
        Assert.True(menu.tooltipDelete.activeSelf);
        Press(Cancel);
        Assert.True(File.Exists(Saved("Save2/SaveFile.es3")));
        Press(Delete);
        Press(Submit);
        Engine.Run(0.5f);

        Assert.False(ESAsync.SlotExists(2));
        Assert.False(File.Exists(Saved("Save2Fog.png")));
        Assert.True(slot.Read<GameObject>("emptySlotInfo").activeSelf);
        Assert.All(menu.FileSelectables, selectable => Assert.True(selectable.enabled));
        // After the delete, the slot's fog texture reads as fully transparent black.
        Assert.Equal(new Color(0, 0, 0, 0), menu.Read<Texture2D[]>("save2FogTextures")[0].GetPixels()[0]);
    }

    [Fact]
    public void ACorruptThumbnailIsRestoredFromItsBackup()
    {
        // Slot 1's thumbnail is text rather than a PNG, but it has a green backup. Slot 3's
        // thumbnail is a valid white image with no backup.
        File.WriteAllText(Saved("Save1Thumbnail.png"), "not a png");
        WritePng(Saved("Save1Thumbnail-bck.png"), new Color(0, 1, 0));
        WritePng(Saved("Save3Thumbnail.png"), new Color(1, 1, 1));

        Menu();

        GameManager manager = GameManager.Instance;
        Assert.True(manager.corruptSave);
        // The image is one colour, so any index would do; index 5 is row 1, column 1 of the 4×4
        // image.
        Assert.Equal(new Color(0, 1, 0), manager.save1Thumbnail.GetPixels()[5]);
        // The broken file now has exactly the backup's bytes.
        Assert.Equal(File.ReadAllBytes(Saved("Save1Thumbnail-bck.png")), File.ReadAllBytes(Saved("Save1Thumbnail.png")));
        Assert.Equal(new Color(1, 1, 1), manager.save3Thumbnail.GetPixels()[0]);
        // A valid thumbnail without a backup gets one written at start-up.
        Assert.True(File.Exists(Saved("Save3Thumbnail-bck.png")));
    }

    [Fact]
    public void TheOptionsSubmenusFocusTheirFirstEntryAndSaveAsTheyClose()
    {
        MainMenuController menu = Menu();
        var highlights = menu.GetComponent<HighlightOptionsController>();
        menu.GoToOptionsMenu();
        Engine.Step();
        // Here status 1 is the open options menu. Entering the sound submenu sets it to 3, and
        // leaving sound sets it to 2.
        Assert.Equal(1, menu.optionsMenuCanvas.GetInteger("status"));
        Assert.Same(highlights.baseMenuBTNs[0], EventSystem.current.currentSelectedGameObject);

        menu.GoToSoundMenu();
        Engine.Step();
        Assert.Equal(3, menu.optionsMenuCanvas.GetInteger("status"));
        Assert.Same(highlights.soundMenuBTNs[0], EventSystem.current.currentSelectedGameObject);
        GameManager.Instance.GetComponent<SoundManager>().MusicVolume = 0.7f;
        menu.SaveSoundSettings();
        // Cancel closes sound (status 0) and puts the focus back on baseMenuBTNs[2].
        Press(Cancel);
        Assert.Equal(0, menu.soundMenuCanvas.GetInteger("status"));
        Assert.Equal(2, menu.optionsMenuCanvas.GetInteger("status"));
        Assert.Same(highlights.baseMenuBTNs[2], EventSystem.current.currentSelectedGameObject);
        // SaveSoundSettings wrote the changed volume into GlobalSave.es3 under a key containing
        // "musicVolume".
        Assert.Contains("musicVolume", File.ReadAllText(Saved("GlobalSave.es3")));

        menu.GoToGraphicMenu();
        // While this static flag is set, Cancel leaves the graphic menu open at status 1. The flag
        // is static and outlives the test, so the finally block clears it.
        GraphicOptionsController.PressedResolutionsStatic = true;
        try
        {
            Press(Cancel);
            Assert.Equal(1, menu.graphicMenuCanvas.GetInteger("status"));
        }
        finally
        {
            GraphicOptionsController.PressedResolutionsStatic = false;
        }
        Press(Cancel);
        Assert.Equal(0, menu.graphicMenuCanvas.GetInteger("status"));

        menu.GoToControlMenu();
        Assert.True(menu.controlMapper.isOpen);
        menu.ExitControlMenu();
        Assert.False(menu.controlMapper.isOpen);

        // The last Cancel closes options. The main menu canvas only reaches status 1 after one
        // more step.
        Press(Cancel);
        Assert.Equal(0, menu.optionsMenuCanvas.GetInteger("status"));
        Engine.Step();
        Assert.Equal(1, menu.menuCanvas.GetInteger("status"));
    }

    [Fact]
    public void TheHighlightedLabelIsUnderlinedAndThePreviousOneRestored()
    {
        HighlightOptionsController highlights = Menu().GetComponent<HighlightOptionsController>();

        // Label 2 is underlined and then label 1. Afterwards label 2 reads SmallCaps, and index 9
        // leaves label 1 underlined.
        highlights.HighlightSoundMenu(2);
        highlights.HighlightSoundMenu(1);
        highlights.HighlightSoundMenu(9);

        Assert.Equal(FontStyles.Underline, highlights.soundMenuTMPs[1].fontStyle);
        Assert.Equal(FontStyles.SmallCaps, highlights.soundMenuTMPs[2].fontStyle);
        Assert.Equal(FontStyles.Normal, highlights.soundMenuTMPs[0].fontStyle);
    }

    [Fact]
    public void TheVersionTextShowsTheGamesVersion()
    {
        MainMenuController menu = Menu();

        // First throws if no TextMeshPro child is named "Version".
        Assert.Equal(Application.version, menu.GetComponentsInChildren<TextMeshPro>().First(t => t.name == "Version").text);
    }

    [Fact]
    public void ThePauseButtonPausesOrStepsBackThroughTheInGameMenu()
    {
        World.InLevel();
        // Passing true makes the search include inactive objects, since the in-game options menu
        // may be hidden.
        MainMenuController options = Object.FindObjectOfType<MainMenuController>(true);

        options.GoToOptionsMenu();
        Engine.Step();
        // With options open, the pause button steps back out of them and leaves the time scale at
        // 1. Only the next press pauses, setting the time scale to 0.
        Press(PauseButton);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, options.optionsMenuCanvas.GetInteger("status"));
        Assert.True(options.inGameContinue.activeSelf);

        Press(PauseButton);
        Assert.Equal(0f, Time.timeScale);
        Press(PauseButton);
        Assert.Equal(1f, Time.timeScale);

        Press(MapButton);
        Assert.True(GUIManager.Instance.MapScreen.activeSelf);
        Press(MapButton);
        Assert.False(GUIManager.Instance.MapScreen.activeSelf);

        // Losing application focus pauses the game, just as the pause button does.
        KingVariables._theKing.GetComponent<CharacterPause>().SendMessage("OnApplicationFocus", false);
        Assert.Equal(0f, Time.timeScale);
    }
}
