using System;
using System.Collections;
using DG.Tweening;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using _PELVOLIN.Scripts.Cosas_multijugador_Pelnorix.Misceláneo;
using NaughtyAttributes;
using Pngcs.Unity;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Io = System.IO;
#if UNITY_EDITOR
using UnityEditor;

#endif

public class MainMenuController : MonoBehaviour
{
    public const string SaveFolderName = "Save";
    public const string SaveFileName = "SaveFile.es3";
    private const int SubmitActionId = 16;
    private const int CancelActionId = 17;
    private const int DeleteActionId = 98;
    public bool inGameMenu;

    //Animator
    public Animator _animator;
    public Animator startButton;
    public Animator optionsButton;
    public Animator quitButton;
    public Animator logoAnimator;
    public Animator logoReflectionAnimator;

    public AudioClip sfxStart;

    private bool startingGame;
    private bool goingToFileMenu;
    public GameObject tooltipDelete;
    public GameObject tooltipStart;
    public GameObject tooltipDifficulty;
    public GameObject fileLegend;

    private static readonly int Status = Animator.StringToHash("status");
    private static readonly int Focus = Animator.StringToHash("focus");

    public Selectable[] FileSelectables;

    [Header("MenuAnimators")]
    public Animator languageMenuCanvas;
    public Animator menuCanvas;
    public Animator fileMenuCanvas;
    public Animator optionsMenuCanvas;
    public Animator soundMenuCanvas;
    public Animator graphicMenuCanvas;
    public Animator gameSettingsMenuCanvas;
    public Rewired.UI.ControlMapper.ControlMapper controlMapper;
    
    [Header("In Game")]
    public GameObject inGameContinue;
    public GameObject inGameOptions;
    public GameObject inGameDifficulty;
    public GameObject inGameExit;
    
    public Animator animationMenuAnimator;
    
    [Header("Fog O fWar Textures")]
    [SerializeField] private Texture2D[] referenceFogTexture;
    [SerializeField] private Texture2D[] save1FogTextures;
    [SerializeField] private Texture2D[] save2FogTextures;
    [SerializeField] private Texture2D[] save3FogTextures;
    [SerializeField] private Texture2D[] save4FogTextures;
    [SerializeField] private Texture2D[] save5FogTextures;
    
    public MMTouchButton[] buttonMMList;

    private int selectedFileNumber;

    private HighlightOptionsController highlightOptionsController;

    public GoToLevelEntryPoint _goToLevelEntryPoint;
    private int playerID;
    private Player player;

    private bool onStartTooltip;
    private bool onDifficultyTooltip;
    private bool onDeleteTooltip;
    public string newGameSceneName;
    public bool isDemoForge;

    [Header("Feedbacks")]
    [SerializeField] private MMFeedbacks startGameFeedbacks;
    [SerializeField] private MMFeedbacks returnMenuFeedbacks;
    [SerializeField] private MMFeedbacks returnFormFileFeedbacks;
    [SerializeField] private MMFeedbacks returnFormOptionsFeedbacks;
    [SerializeField] private MMFeedbacks openDialogStartFeedbacks;
    [SerializeField] private MMFeedbacks okStartFeedbacks;
    [SerializeField] private MMFeedbacks cancelStartFeedbacks;
    [SerializeField] private MMFeedbacks openDialogRemoveFeedbacks;
    [SerializeField] private MMFeedbacks okRemoveFeedbacks;
    [SerializeField] private MMFeedbacks cancelRemoveFeedbacks;

    private bool loadingFileMenu;
    
	public Rewired.UI.ControlMapper.LanguageData[] languageControlsList ;


    private IEnumerator Start()
    {
        player = ReInput.players.GetPlayer(playerID);
        highlightOptionsController = GetComponent<HighlightOptionsController>();

        if (controlMapper.gameObject.activeSelf && controlMapper.rewiredInputManager == null)
        {
            controlMapper.rewiredInputManager = FindObjectOfType<Rewired.InputManager>();
        }

        if (inGameMenu)
        {
            if (controlMapper.gameObject.activeSelf && controlMapper.rewiredInputManager != null)
            {
                controlMapper.language = languageControlsList[ESAsync.LoadGlobal("LanguageIndex", 0)];
            }
            yield break;
        }

        LoadSaveThumbnails();
        languageMenuCanvas.gameObject.SetActive(false);
        EnableMainMenu();
        yield return new
            WaitUntil(() =>  ESAsync.Initialized );
        
        if (!ESAsync.KeyExistsGlobal("FirstStartLanguage"))
        {
            StartCoroutine(FirstStartLanguage());
        }
        else
        {
            SelectLanguage(ESAsync.LoadGlobal("GameLanguage", "English"));
        }

        if (controlMapper.gameObject.activeSelf && controlMapper.rewiredInputManager != null)
        {
            controlMapper.language = languageControlsList[ESAsync.LoadGlobal("LanguageIndex", 0)];
        }
    }


    public void Update()
    {
        if (!inGameMenu && fileMenuCanvas.GetInteger("status") == 1 && !loadingFileMenu && !startingGame && !onDifficultyTooltip)
        {
            if (player.GetButtonDown(SubmitActionId))
            {
                if (onStartTooltip)
                {
                    okStartFeedbacks?.PlayFeedbacks();
                    LoadFile(selectedFileNumber);
                }
                else if (!onDeleteTooltip)
                {
                    for (int i = 0; i < FileSelectables.Length; i++)
                    {
                        if (i == selectedFileNumber - 1) continue;
                        FileSelectables[i].enabled = false;
                    }

                    if (!ESAsync.SlotExists(selectedFileNumber))
                    {
                        openDialogStartFeedbacks?.PlayFeedbacks();
                        tooltipDifficulty.SetActive(true);
                        foreach (var selectable in FileSelectables)
                        {
                            Navigation nav = selectable.navigation;
                            nav.mode = Navigation.Mode.None;
                            selectable.navigation = nav;
                        }
                        onDifficultyTooltip = true;
                    }
                    else
                    {
                        openDialogStartFeedbacks?.PlayFeedbacks();
                        tooltipStart.SetActive(true);
                        foreach (var selectable in FileSelectables)
                        {
                            Navigation nav = selectable.navigation;
                            nav.mode = Navigation.Mode.None;
                            selectable.navigation = nav;
                        }
                        onStartTooltip = true;
                    }
                }
                else
                {
                    okRemoveFeedbacks?.PlayFeedbacks();
                    tooltipDelete.SetActive(false);
                    onDeleteTooltip = false;
                    StartCoroutine(DeleteFile());
                }
            }
            else if (player.GetButtonDown(CancelActionId))
            {
                if (onStartTooltip)
                {
                    for (int i = 0; i < FileSelectables.Length; i++)
                    {
                        FileSelectables[i].enabled = true;
                    }
                    
                    cancelStartFeedbacks?.PlayFeedbacks();
                    tooltipStart.SetActive(false);
                    onStartTooltip = false;
                    tooltipDelete.SetActive(false);
                    onDeleteTooltip = false;
                    foreach (var selectable in FileSelectables)
                    {
                        Navigation nav = selectable.navigation;
                        nav.mode = Navigation.Mode.Automatic;
                        selectable.navigation = nav;
                    }
                }
                else if (onDeleteTooltip)
                {
                    for (int i = 0; i < FileSelectables.Length; i++)
                    {
                        FileSelectables[i].enabled = true;
                    }
                    
                    cancelRemoveFeedbacks?.PlayFeedbacks();
                    tooltipDelete.SetActive(false);
                    onDeleteTooltip = false;
                    tooltipStart.SetActive(false);
                    onStartTooltip = false;
                    foreach (var selectable in FileSelectables)
                    {
                        Navigation nav = selectable.navigation;
                        nav.mode = Navigation.Mode.Automatic;
                        selectable.navigation = nav;
                    }
                }
                else
                {
                    GoToMainMenu(.8f);
                }
            }
            else if (player.GetButtonDown(DeleteActionId) && ESAsync.SlotExists(selectedFileNumber))
            {
                for (int i = 0; i < FileSelectables.Length; i++)
                {
                    if (i == selectedFileNumber - 1) continue;
                    FileSelectables[i].enabled = false;
                }

                openDialogRemoveFeedbacks?.PlayFeedbacks();
                tooltipDelete.SetActive(true);
                foreach (var selectable in FileSelectables)
                {
                    Navigation nav = selectable.navigation;
                    nav.mode = Navigation.Mode.None;
                    selectable.navigation = nav;
                }
                onDeleteTooltip = true;
            }
        }

        if (optionsMenuCanvas.GetInteger("status") == 1 || optionsMenuCanvas.GetInteger("status") == 2)
        {
            if (player.GetButtonDown(CancelActionId))
            {
                if (!inGameMenu)
                {
                    GoToMainMenu(0);
                }
                else if (!ReInput.controllers.GetLastActiveControllerType().Equals(ControllerType.Keyboard))
                {
                    inGameContinue.SetActive(true);
                    inGameOptions.SetActive(true);
                    inGameDifficulty.SetActive(true);
                    inGameExit.SetActive(true);
                    DisableOptionsMenu();
                }
            }
        }
        if (graphicMenuCanvas.GetInteger("status") == 1 && !GraphicOptionsController.PressedResolutionsStatic && !GraphicOptionsController.PressedFPSLimitStatic && player.GetButtonDown(CancelActionId))
        {
            ExitGraphicsMenu();
            ESAsync.SaveGame(true);
        }
        
        if (gameSettingsMenuCanvas.GetInteger("status") == 1 && !GameSettingsController.PressedLanguageStatic && player.GetButtonDown(CancelActionId))
        {
            ExitGameSettingsMenu();
            ESAsync.SaveGame(true);
        }
        
        if (soundMenuCanvas.GetInteger("status") == 1 && !GameSettingsController.PressedLanguageStatic && player.GetButtonDown(CancelActionId))
        {
            ExitSoundMenu();
            ESAsync.SaveGame(true);
        }
    }

    public void GoBackInGameMenu()
    {
        if (optionsMenuCanvas.GetInteger("status") == 1 || optionsMenuCanvas.GetInteger("status") == 2)
        {
            
            if (!inGameMenu)
            {
                GoToMainMenu(0);
            }
            else
            {
                inGameContinue.SetActive(true);
                inGameOptions.SetActive(true);
                inGameDifficulty.SetActive(true);
                inGameExit.SetActive(true);
                DisableOptionsMenu();
            }
        }
        if (graphicMenuCanvas.GetInteger("status") == 1 && !GraphicOptionsController.PressedResolutionsStatic && !GraphicOptionsController.PressedFPSLimitStatic)
        {
            ExitGraphicsMenu();
            ESAsync.SaveGame(true);
        }
        
        if (gameSettingsMenuCanvas.GetInteger("status") == 1 && !GameSettingsController.PressedLanguageStatic)
        {
            ExitGameSettingsMenu();
            ESAsync.SaveGame(true);
        }
        
        if (soundMenuCanvas.GetInteger("status") == 1 && !GameSettingsController.PressedLanguageStatic)
        {
            ExitSoundMenu();
            ESAsync.SaveGame(true);
        }
    }

    public void StartNewGame(int difficultyIndex)
    {
        Difficulty difficulty = Difficulty.Normal;
        if (difficultyIndex == 0) difficulty = Difficulty.Easy;

        if (difficultyIndex == 1) difficulty = Difficulty.Normal;

        if (difficultyIndex == 2) difficulty = Difficulty.Hard;
        
        okStartFeedbacks?.PlayFeedbacks();
        PersistentSingleton<GameManager>.Instance._difficulty = difficulty;
        tooltipDifficulty.SetActive(false);
        LoadFile(selectedFileNumber);
    }

    public void CancelNewGame()
    {
        StartCoroutine(CancelNewGameCoroutine());
    }

    private IEnumerator CancelNewGameCoroutine()
    {
        yield return null;
        for (int i = 0; i < FileSelectables.Length; i++)
        {
            FileSelectables[i].enabled = true;
        }

        cancelStartFeedbacks?.PlayFeedbacks();
        tooltipStart.SetActive(false);
        onStartTooltip = false;
        tooltipDelete.SetActive(false);
        onDeleteTooltip = false;
        tooltipDifficulty.SetActive(false);
        onDifficultyTooltip = false;
        foreach (var selectable in FileSelectables)
        {
            Navigation nav = selectable.navigation;
            nav.mode = Navigation.Mode.Automatic;
            selectable.navigation = nav;
        }
        EventSystem.current.SetSelectedGameObject(FileSelectables[selectedFileNumber-1].gameObject);
    }

    public void CheckFromActivity()
    {
        if (PersistentSingleton<GameManager>.Instance.fromActivity)
        {
            GoToFileMenu();
            PersistentSingleton<GameManager>.Instance.fromActivity = false;
        }
    }

    public void GoToFileMenu()
    {
        DisableMainMenu();
        DisableLanguageMenu();
        EnableFileMenu();
    }

    public void GoToControlMenu()
    {
        ShadeOptionsMenu();
        EnableControlMenu();
    }

    public void ExitControlMenu()
    {
        UnShadeOptionsMenu();
        DisableControlMenu();
        highlightOptionsController.FocusBaseMenu(3);
    }

    public void GoToDeleteMenu(int fileNumber)
    {
        selectedFileNumber = fileNumber;
        DisableFileMenu();
        DisableMainMenu();
        DisableLanguageMenu();
    }

    public void GoToOptionsMenu()
    {
        if (inGameMenu)
        {
            player = ReInput.players.GetPlayer(playerID);
            highlightOptionsController = GetComponent<HighlightOptionsController>();
            gameObject.SetActive(true);
        }
        else
        {
            DisableFileMenu();
            DisableMainMenu();
            DisableLanguageMenu();
        }
        
        EnableOptionsMenu();
    }
    
    public void GoToMainMenu()
    {
        returnMenuFeedbacks?.PlayFeedbacks();
        DisableFileMenu();
        DisableOptionsMenu();
        DisableLanguageMenu();
        EnableMainMenu();
    }

    public void GoToMainMenu(float time)
    {
        returnMenuFeedbacks?.PlayFeedbacks();
        DisableFileMenu();
        DisableOptionsMenu();
        DisableLanguageMenu();
        Invoke(nameof(EnableMainMenu), time);
    }

    public void GoToSoundMenu()
    {
        ShadeOptionsMenu();
        EnableSoundMenu();
        highlightOptionsController.FocusSoundMenu(0);
    }

    public void ExitSoundMenu()
    {
        UnShadeOptionsMenu();
        DisableSoundMenu();
        highlightOptionsController.FocusBaseMenu(2);
    }

    public void GoToGraphicMenu()
    {
        ShadeOptionsMenu();
        EnableGraphicMenu();
        highlightOptionsController.FocusGraphicsMenu(0);
    }

    public void ExitGraphicsMenu()
    {
        UnShadeOptionsMenu();
        DisableGraphicMenu();
        highlightOptionsController.FocusBaseMenu(1);
    }

    public void GoToGameSettingsMenu()
    {
        ShadeOptionsMenu();
        EnableGameSettingsMenu();
        highlightOptionsController.FocusGameSettingsMenu(0);
    }
    
    public void ExitGameSettingsMenu()
    {
        UnShadeOptionsMenu();
        DisableGameSettingsMenu();
        if (controlMapper.rewiredInputManager != null)
        {
            controlMapper.language = languageControlsList[ESAsync.LoadGlobal("LanguageIndex", 0)];
        }
        highlightOptionsController.FocusBaseMenu(0);
    }

    public void GoToLanguageMenu()
    {
        DisableMainMenu();
        DisableOptionsMenu();
        DisableLanguageMenu();
    }

    private IEnumerator DeleteFile()
    {
        MainMenuFileController selectedFileMenu = FileSelectables[selectedFileNumber - 1].GetComponentInParent<MainMenuFileController>();
        int fileNumber = selectedFileMenu.fileNumber;
        Animator selectedFileAnimator = FileSelectables[selectedFileMenu.fileNumber - 1].GetComponentInParent<Animator>();
        
        if (selectedFileAnimator.GetInteger("status") != 1)
            yield break;
        
        selectedFileAnimator.SetBool("delete", true);
        yield return ESAsync.DeleteSlot(fileNumber);
        yield return new WaitForSeconds(.333f);
        selectedFileAnimator.SetBool("delete", false);
        selectedFileMenu.InitParameters();
        for (int i = 0; i < FileSelectables.Length; i++)
        {
            FileSelectables[i].enabled = true;
        }
        foreach (var selectable in FileSelectables)
        {
            Navigation nav = selectable.navigation;
            nav.mode = Navigation.Mode.Automatic;
            selectable.navigation = nav;
        }

        RevertFogOfWar(fileNumber);
    }
    
    private void RevertFogOfWar(int fileNumber)
    {
        var fogTextures = fileNumber switch
        {
            1 => save1FogTextures,
            2 => save2FogTextures,
            3 => save3FogTextures,
            4 => save4FogTextures,
            5 => save5FogTextures,
            _ => null
        };

        if (fogTextures == null)
            return;

        for (int i = 0; i < fogTextures.Length; i++)
        {
            ES3.DeleteFile(Application.persistentDataPath + "/" +fogTextures[i].name + ".png");
            ES3.DeleteFile(Application.persistentDataPath + "/" +fogTextures[i].name + "-bck.png");
            fogTextures[i].SetPixels(referenceFogTexture[i].GetPixels());
            fogTextures[i].Apply();
        }
    }

    private void LoadFogOfWar(int fileNumber)
    {
        var fogTextures = fileNumber switch
        {
            1 => save1FogTextures,
            2 => save2FogTextures,
            3 => save3FogTextures,
            4 => save4FogTextures,
            5 => save5FogTextures,
            _ => null
        };

        if (fogTextures == null)
            return;

        foreach (var fogTexture in fogTextures)
        {
            var fogTexturePath =
                Application.persistentDataPath + "/" + fogTexture.name + ".png";
            var fogTextureBackUpPath =
                Application.persistentDataPath + "/" + fogTexture.name + "-bck.png";
            try
            {
                if (ES3.FileExists(fogTexturePath))
                {
                    if (Io.File.Exists(fogTextureBackUpPath) && new Io.FileInfo(fogTextureBackUpPath).Length > new Io.FileInfo(fogTexturePath).Length)
                    {
                        Io.File.Copy(fogTextureBackUpPath, fogTexturePath, true);
                    }
                    else
                    {
                        Io.File.Copy(fogTexturePath, fogTextureBackUpPath, true);
                    }
                    
                    
                    
                    //Pass Texture2D to fog texture2d
                    fogTexture.SetPixels(PNG.Read(fogTexturePath).GetPixels());
                    fogTexture.Apply();
                    Debug.Log("Niebla cargada");
                }

                if (ES3.FileExists(fogTextureBackUpPath) && !ES3.FileExists(fogTexturePath))
                {
                    Io.File.Copy(fogTextureBackUpPath, fogTexturePath, true);
                    //Pass Texture2D to fog texture2d
                    fogTexture.SetPixels(PNG.Read(fogTexturePath).GetPixels());
                    fogTexture.Apply();
                    Debug.Log("Niebla cargada");
                }

            }
            catch (Exception e)
            {
                Debug.LogError(("Error load Fog: " + e));
            }
        }
    }
    
    public void LoadSaveThumbnails()
    {
        if (ES3.FileExists(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save1Thumbnail.name + ".png"))
        {
            Texture2D thumbnail;
            try
            {
                thumbnail = PNG.Read(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save1Thumbnail.name + ".png");
            }
            catch (Exception e)
            {
                thumbnail = null;
            }
            
            if (thumbnail == null)
            {
                try
                {
                    if (Io.File.Exists(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save1Thumbnail.name + "-bck.png"))
                    {
                        Io.File.Copy(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save1Thumbnail.name + "-bck.png",Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save1Thumbnail.name + ".png", true);
                    }
                    thumbnail = PNG.Read(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save1Thumbnail.name + ".png");   
                }
                catch (Exception e)
                {
                }
                PersistentSingleton<GameManager>.Instance.corruptSave = true;
            }
            else
            {
                try
                {
                    if (Io.File.Exists(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save1Thumbnail.name + ".png"))
                    {
                        Io.File.Copy(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save1Thumbnail.name + ".png",Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save1Thumbnail.name + "-bck.png", true);
                    }
                }
                catch (Exception e)
                {
                }
            }
            
            
            if (thumbnail != null)
            {
                PersistentSingleton<GameManager>.Instance.save1Thumbnail.SetPixels(thumbnail.GetPixels());
                PersistentSingleton<GameManager>.Instance.save1Thumbnail.Apply();
            }
        }

        if (ES3.FileExists(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save2Thumbnail.name + ".png"))
        {
            Texture2D thumbnail;
            try
            {
                thumbnail = PNG.Read(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save2Thumbnail.name + ".png");
            }
            catch (Exception e)
            {
                thumbnail = null;
            }
            
            if (thumbnail == null)
            {
                try
                {
                    if (Io.File.Exists(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save2Thumbnail.name + "-bck.png"))
                    {
                        Io.File.Copy(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save2Thumbnail.name + "-bck.png",Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save2Thumbnail.name + ".png", true);
                    }
                    thumbnail = PNG.Read(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save2Thumbnail.name + ".png");   
                }
                catch (Exception e)
                {
                }
                PersistentSingleton<GameManager>.Instance.corruptSave = true;
            }
            else
            {
                try
                {
                    if (Io.File.Exists(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save2Thumbnail.name + ".png"))
                    {
                        Io.File.Copy(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save2Thumbnail.name + ".png",Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save2Thumbnail.name + "-bck.png", true);
                    }
                }
                catch (Exception e)
                {
                }


                
            }
            
            if (thumbnail != null)
            {
                PersistentSingleton<GameManager>.Instance.save2Thumbnail.SetPixels(thumbnail.GetPixels());
                PersistentSingleton<GameManager>.Instance.save2Thumbnail.Apply();
            }
        }

        if (ES3.FileExists(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save3Thumbnail.name + ".png"))
        {
            Texture2D thumbnail;
            try
            {
                thumbnail = PNG.Read(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save3Thumbnail.name + ".png");
            }
            catch (Exception e)
            {
                thumbnail = null;
            }
            
            if (thumbnail == null)
            {
                try
                {
                    if (Io.File.Exists(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save3Thumbnail.name + "-bck.png"))
                    {
                        Io.File.Copy(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save3Thumbnail.name + "-bck.png",Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save3Thumbnail.name + ".png", true);
                    }
                    thumbnail = PNG.Read(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save3Thumbnail.name + ".png");   
                }
                catch (Exception e)
                {
                }
                PersistentSingleton<GameManager>.Instance.corruptSave = true;
            }
            else
            {
                try
                {
                    if (Io.File.Exists(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save3Thumbnail.name + ".png"))
                    {
                        Io.File.Copy(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save3Thumbnail.name + ".png",Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save3Thumbnail.name + "-bck.png", true);
                    }
                }
                catch (Exception e)
                {
                }
            }
            
            
            if (thumbnail != null)
            {
                PersistentSingleton<GameManager>.Instance.save3Thumbnail.SetPixels(thumbnail.GetPixels());
                PersistentSingleton<GameManager>.Instance.save3Thumbnail.Apply();
            }
        }

        if (ES3.FileExists(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save4Thumbnail.name + ".png"))
        {
            Texture2D thumbnail;
            try
            {
                thumbnail = PNG.Read(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save4Thumbnail.name + ".png");
            }
            catch (Exception e)
            {
                thumbnail = null;
            }
            
            if (thumbnail == null)
            {
                try
                {
                    if (Io.File.Exists(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save4Thumbnail.name + "-bck.png"))
                    {
                        Io.File.Copy(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save4Thumbnail.name + "-bck.png",Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save4Thumbnail.name + ".png", true);
                    }
                    thumbnail = PNG.Read(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save4Thumbnail.name + ".png");   
                }
                catch (Exception e)
                {
                }
                PersistentSingleton<GameManager>.Instance.corruptSave = true;
            }
            else
            {
                try
                {
                    if (Io.File.Exists(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save4Thumbnail.name + ".png"))
                    {
                        Io.File.Copy(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save4Thumbnail.name + ".png",Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save4Thumbnail.name + "-bck.png", true);
                    }
                }
                catch (Exception e)
                {
                }
            }
            
            
            if (thumbnail != null)
            {
                PersistentSingleton<GameManager>.Instance.save4Thumbnail.SetPixels(thumbnail.GetPixels());
                PersistentSingleton<GameManager>.Instance.save4Thumbnail.Apply();
            }
        }

        if (ES3.FileExists(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save5Thumbnail.name + ".png"))
        {
            Texture2D thumbnail;
            try
            {
                thumbnail = PNG.Read(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save5Thumbnail.name + ".png");
            }
            catch (Exception e)
            {
                thumbnail = null;
            }
            
            if (thumbnail == null)
            {
                try
                {
                    if (Io.File.Exists(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save5Thumbnail.name + "-bck.png"))
                    {
                        Io.File.Copy(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save5Thumbnail.name + "-bck.png",Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save5Thumbnail.name + ".png", true);
                    }
                    thumbnail = PNG.Read(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save5Thumbnail.name + ".png");   
                }
                catch (Exception e)
                {
                }
                PersistentSingleton<GameManager>.Instance.corruptSave = true;
            }
            else
            {
                try
                {
                    if (Io.File.Exists(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save5Thumbnail.name + ".png"))
                    {
                        Io.File.Copy(Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save5Thumbnail.name + ".png",Application.persistentDataPath + "/" + PersistentSingleton<GameManager>.Instance.save5Thumbnail.name + "-bck.png", true);
                    }
                }
                catch (Exception e)
                {
                }
            }
            
            if (thumbnail != null)
            {
                PersistentSingleton<GameManager>.Instance.save5Thumbnail.SetPixels(thumbnail.GetPixels());
                PersistentSingleton<GameManager>.Instance.save5Thumbnail.Apply();
            }
        }
    }

    public void LoadFile(int fileNumber)
    {
        if (!startingGame)
        {
            StartCoroutine(StartGameCoroutine(fileNumber));
        }
    }
    
    private IEnumerator StartGameCoroutine(int fileNumber)
    {
        startingGame = true;
        foreach (var selectable in FileSelectables)
        {
            Navigation nav = selectable.navigation;
            nav.mode = Navigation.Mode.None;
            selectable.navigation = nav;
        }

        startGameFeedbacks?.PlayFeedbacks();
        _animator.SetInteger(Status,1);
        yield return new WaitForSeconds(4f);
        PersistentSingleton<GameManager>.Instance.ActualFolderName = SaveFolderName + fileNumber;
        PersistentSingleton<GameManager>.Instance.ActualFileName = SaveFolderName + fileNumber + "/" + SaveFileName;
        ESAsync.SetCurrentSlot(fileNumber);

        if (ESAsync.KeyExists("ActualSceneName"))
        { 
            PersistentSingleton<GameManager>.Instance.fromMainMenu = true;
            if (ESAsync.KeyExists("ActualMiniThronePath"))
            {
                ESAsync.Save("GoToMiniThronePath", ESAsync.Load("ActualMiniThronePath", ""));
            }

            CrashedBeforeTownSave();
            LoadFogOfWar(fileNumber);
            PersistentSingleton<GameManager>.Instance.StorePointsOfEntry(ESAsync.Load("ActualSceneName", ""), ESAsync.Load("ActualSceneEntryPoint", 0), Character.FacingDirections.Right);
            //Load values of each level 
            PersistentSingleton<GameManager>.Instance.LoadPersistentData();
            //Send to player to the saved level
            LevelManager.Instance.GotoLevel(ESAsync.Load("ActualSceneName", ""));
        }
        else
        {
            //Reset skills from last game
			StartCoroutine(PersistentSingleton<GameManager>.Instance.GetComponent<ResetKingSkills>().ResetSkillCoroutine());
            
            ESAsync.Save("difficulty", PersistentSingleton<GameManager>.Instance._difficulty);
            ESAsync.Save("ActualSceneEntryPoint", PersistentSingleton<GameManager>.Instance.thrones[6].entryPointIndex);
            ESAsync.Save("nHearts", 4);
            ESAsync.Save("nPercent", 0.008f);
            ESAsync.Save<string>("ActualSceneName", "WOTFTown");
            ESAsync.Save("Throne.Discovered.WOTFTown", true);
            ESAsync.Save("nTexture", 6);

            
            //Load values of each level 
            PersistentSingleton<GameManager>.Instance.LoadPersistentData();

            RevertFogOfWar(fileNumber);
                    
            if (PersistentSingleton<GameManager>.Instance.isDemoForge)
            {
                ESAsync.Save("ActualSceneName", "EntranceForge");
                ESAsync.Save("FGMain", true);
                _goToLevelEntryPoint.GoToNextLevelFromMap("EntranceForge", 0);
            }
            else if (PersistentSingleton<GameManager>.Instance.skipIntroCutscene)
            {
                ESAsync.Save("ActualSceneName", "WOTFTown");
                ESAsync.Save("WATown", true);
                PersistentSingleton<GameManager>.Instance.StorePointsOfEntry("WOTFTown", 3, Character.FacingDirections.Right);
                LevelManager.Instance.GotoLevel("WOTFTown");
                
            }
            else
            {
                PersistentSingleton<GameManager>.Instance.StorePointsOfEntry(newGameSceneName, 0, Character.FacingDirections.Right);
                LevelManager.Instance.GotoLevel(newGameSceneName);
            }
        }
    }

    private void CrashedBeforeTownSave()
    {
        if (!ESAsync.KeyExists("StartGameFalling"))
        {
            ESAsync.Save("StartGameFalling", true);
            ESAsync.Save("WOTFTownPower", true);
            ESAsync.Save("Quest.Quest13", 1);
            ESAsync.Save("Quest.Quest4", 1);
            ESAsync.Save("wotftitlesaw", true);
            ESAsync.Save("FirstFallRainDone", true);
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void SelectLanguage(string language)
    {
        PersistentSingleton<GameManager>.Instance.gameLanguage = language;
        Fungus.Localization localization = FindObjectOfType<Fungus.Localization>();
        if (localization != null)
        {
            localization.SetActiveLanguage(language, true);
            localization.ActiveLanguage = language;
            ESAsync.SaveGlobal("GameLanguage", language);
        }
    }

    public void SaveSoundSettings()
    {
        ESAsync.SaveGlobal("musicVolume", PersistentSingleton<GameManager>.Instance.GetComponent<SoundManager>().MusicVolume);
        ESAsync.SaveGlobal("sfxVolume", PersistentSingleton<GameManager>.Instance.GetComponent<SoundManager>().SfxVolume);
        ESAsync.SaveGlobal("ambientVolume", PersistentSingleton<GameManager>.Instance.GetComponent<SoundManager>().AmbientVolume);
        ESAsync.SaveGlobal("dialogVolume", PersistentSingleton<GameManager>.Instance.GetComponent<SoundManager>().DialogVolume);
    }

    public void EnableFileMenu()
    {
        fileLegend.SetActive(true);
        fileMenuCanvas.SetInteger(Status, 1);
        
        StartCoroutine(LoadingFileMenuCoroutine());
    }
    
    private IEnumerator LoadingFileMenuCoroutine()
    {
        loadingFileMenu = true;
        yield return new WaitForSeconds(1.5f);

        loadingFileMenu = false;
    }

    public void DisableFileMenu()
    {
        if (fileMenuCanvas.GetInteger("status") == 1)
        {
            returnFormFileFeedbacks?.PlayFeedbacks();
            fileLegend.SetActive(false);
            fileMenuCanvas.SetInteger(Status, 0);
        }
    }

    public void EnableMainMenu()
    {
        menuCanvas.SetInteger(Status, 1);
        animationMenuAnimator.SetBool("OnOff", true);
        logoAnimator.SetInteger("status", 0);
        logoReflectionAnimator.SetInteger("status", 0);
    }
    
    public void DisableMainMenu()
    {
        if (inGameMenu)
            return;
        
        menuCanvas.SetInteger(Status, 0);
        animationMenuAnimator.SetBool("OnOff", false);
        logoAnimator.SetInteger("status", 1);
        logoReflectionAnimator.SetInteger("status", 1);

    }

    public void EnableOptionsMenu()
    {
        optionsMenuCanvas.SetInteger(Status, 1);
        highlightOptionsController.FocusBaseMenu(0);
    }

    public void DisableOptionsMenu()
    {
        if (optionsMenuCanvas.GetInteger(Status) > 0)
        {
            returnFormOptionsFeedbacks?.PlayFeedbacks();
            optionsMenuCanvas.SetInteger(Status, 0);
            optionsMenuCanvas.SetInteger(Focus, -1);
        }
    }

    public bool CheckOptionsMenu()
    {
        return !gameObject.activeSelf || optionsMenuCanvas.GetInteger(Status) == 0;
    }

    public void ShadeOptionsMenu()
    {
        optionsMenuCanvas.SetInteger(Status, 3);
    }

    public void UnShadeOptionsMenu()
    {
        optionsMenuCanvas.SetInteger(Status, 2);
    }

    public void EnableSoundMenu()
    {
        soundMenuCanvas.SetInteger(Status, 1);
    }

    public void DisableSoundMenu()
    {
        soundMenuCanvas.SetInteger(Status, 0);
    }

    public void EnableGraphicMenu()
    {
        graphicMenuCanvas.SetInteger(Status, 1);
        GraphicOptionsController graphicOptionsController = GetComponent<GraphicOptionsController>();
        if (graphicOptionsController._renderScaleNumber != null)
        {
            if (ESAsync.KeyExistsGlobal("renderScale"))
            {
                graphicOptionsController._renderScaleNumber.text =
                    Fungus.Localization.GetLocalizedString("RenderScale." + ESAsync.LoadGlobal("renderScale", 9));  
            }
        }
    }

    public void DisableGraphicMenu()
    {
        graphicMenuCanvas.SetInteger(Status, 0);
    }

    public void EnableGameSettingsMenu()
    {
        gameSettingsMenuCanvas.SetInteger(Status, 1);
    }
    public void EnableControlMenu()
    {
        controlMapper.Toggle();
    }

    public void DisableGameSettingsMenu()
    {
        gameSettingsMenuCanvas.SetInteger(Status, 0);
    }
    public void DisableControlMenu()
    {
        controlMapper.Toggle();
    }

    public void EnableLanguageMenu()
    {
        languageMenuCanvas.SetInteger(Status, 1);
    }

    public void DisableLanguageMenu()
    {
        languageMenuCanvas.SetInteger(Status, 0);
    }

    public void ChangeSelectedFile(int number)
    {
        selectedFileNumber = number;
    }

    public IEnumerator FirstStartLanguage()
    {
        string language = "English";
        int index = 0;
        if (Application.systemLanguage == SystemLanguage.English)
        {
            language = "English";
            index = 0;
        }
        else if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            language = "Spanish";
            index = 1;
        }
        else if (Application.systemLanguage == SystemLanguage.German)
        {
            language = "German";
            index = 2;
        }
        else if (Application.systemLanguage == SystemLanguage.French)
        {
            language = "French";
            index = 3;
        }
        else if (Application.systemLanguage == SystemLanguage.Portuguese)
        {
            language = "Portuguese";
            index = 4;
        }
        else if (Application.systemLanguage == SystemLanguage.Russian)
        {
            language = "Russian";
            index = 5;
        }
        else if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            language = "Japanese";
            index = 6;
        }
        else if (Application.systemLanguage == SystemLanguage.Chinese)
        {
            language = "Chinese";
            index = 7;
        }
        else
        {
            language = "English";
            index = 0;
        }
        
        yield return new WaitWhile(() => !ESAsync.Initialized);
        
        ESAsync.SaveGlobal("FirstStartLanguage", true);
        ESAsync.SaveGlobal("LanguageIndex", index);
        
        
        SelectLanguage(language);

        ESAsync.SaveGame(true);
    }
}
