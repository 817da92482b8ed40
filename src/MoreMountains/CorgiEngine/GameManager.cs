using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.Feedbacks;
using MoreMountains.Corgi;
using MoreMountains.InventoryEngine;
using UnityEngine.SceneManagement;
using NaughtyAttributes;
using Fungus;
using Scripts.Controller.AchievementControllers;
using Scripts.Singleton;
using UnityEngine.Rendering;
using MoreMountains.CorgiEngine;
namespace MoreMountains.CorgiEngine
{
    public struct LevelNameEvent
    {
        static LevelNameEvent e;
        public string LevelName;

        public LevelNameEvent(string levelName)
        {
            LevelName = levelName;
        }

        public static void Trigger(string levelName)
        {
            e.LevelName = levelName;
            MMEventManager.TriggerEvent(e);
        }
    }
 
	/// <summary>
	/// A persistent singleton used to store general game infos (points, currency, progress), and load it
	/// Game Managers are what we call 'persistent' singletons : they're singletons that are instantiated once and must persist throughout the whole game. 
	/// As an example, the Game Managers carries the current number of points, stored in its Points member.
	/// </summary>
		
	[AddComponentMenu("Corgi Engine/Managers/Game Manager")]
	public class GameManager : PersistentSingleton<MoreMountains.CorgiEngine.GameManager>, MMEventListener<MMGameEvent>, MMEventListener<CorgiEngineEvent>, MMEventListener<CorgiEnginePointsEvent>
	{
		/// How many points the player has collected so far
		public int Points { get; private set; }
		/// true if the game is currently paused
		public bool Paused { get; set; }
		public bool StoredLevelMapPosition { get; set; }
		public Vector2 LevelMapPosition { get; set; }

		public String ActualFolderName = "SaveTest";
		public String ActualFileName = "SaveTest/SaveFile.es3";
		

		public Character StoredCharacter { get; set; }
		public List<PointsOfEntryStorage> PointsOfEntry { get; set; }
		public bool PauseMenuOpen
		{
			get { return _pauseMenuOpen; }
			set { _pauseMenuOpen = value; }
		}
		public bool SelectMenuOpen
        {
			get { return _selectMenuOpen; }
			set { _selectMenuOpen = value; }
        }
		public bool CantPause
        {
			get { return _cantPause; }
			set { _cantPause = value; }
        }
		public bool CantUnPause
        {
			get { return _cantUnPause; }
			set { _cantUnPause = value; }
        }
		public bool Shopping
        {
			get { return _shopping; }
			set { _shopping = value; }
        }
		public CheckPoint LastThroneCheckPoint;
		public string LastThroneCheckPointOtherScene;
		public string LastThroneScene;
		public bool MustRespawninTrhone;
		public bool firstStart;
		public bool MustGoToInside;
		public CheckPoint LastMiniThroneCheckPoint;
		public bool KilledByBoss;
		protected bool _inventoryOpen = false;
		protected bool _pauseMenuOpen = false;
		protected bool _selectMenuOpen = false;
		protected bool _cantPause = false;
		protected bool _cantUnPause = false;
		protected bool _shopping = false;

		protected InventoryInputManager _inventoryInputManager;
		protected int _initialMaximumLives;
		protected int _initialCurrentLives;
		public bool _menuError = false;
		public bool fromActivity = false;
		public bool corruptSave = false;



		protected override void Awake()
		{
			Cursor.lockState = CursorLockMode.Locked;
			Cursor.visible = false;
			base.Awake();
			PointsOfEntry = new List<PointsOfEntryStorage>();
	
			firstStart = true;
			// Reset on every Awake, so a new scene instance never inherits this flag from
			// inspector data.
			avoidNormalState = false;
			Application.lowMemory += OnLowMemory;

			// The intro scene forces the save system to reinitialize. Otherwise the default file
			// name or the test intro scene initialize and select slot 0, so a game started from
			// those paths always uses the first slot.
			if(SceneManager.GetActiveScene().name.Equals("TelvitorStudioIntro")) {
				ESAsync.ResetInitialized();
				ESAsync.Initialize();
			} else if(Instance.ActualFileName.Equals("SaveTest/SaveFile.es3") || SceneManager.GetActiveScene().name.Equals("TelvitorStudioIntro PS5 TEST")) {
				ESAsync.Initialize();
				ESAsync.SetCurrentSlot(0);
			}

			// Difficulty is read right after initialization is requested. Load is given the
			// current value as the fallback, so a missing key keeps the inspector setting.
			Instance._difficulty = ESAsync.Load("difficulty", Instance._difficulty);

			// Both coroutines run on Instance. If this object is a duplicate that the base
			// singleton Awake discards, the work still runs on the surviving manager.
			Instance.StartCoroutine(Instance.SceneLoaded());

			Instance.StartCoroutine(Instance.AspectRatio());

		}

		#region MicrosoftStoreSuscribers
		void XboxInitialize()
		{
		}

		IEnumerator XboxAddUser()
		{
			yield return null;
		}
		#endregion

		private void Start()
		{
			// Empty lines are dropped before splitting. AsOrdered keeps file order despite the
			// parallel query, so entry x-1 still matches data line x. Each kept line needs at
			// least three comma fields, or the indexing below throws.
			var LocalSceneConfigs = sceneConfigFile.text.Split('\n').AsParallel().AsOrdered()
				.Where(line => !line.Equals(string.Empty))
				.Select(line => line.Split(','))
				.ToArray();
			// Row 0 of the config file is a header and is skipped, so the array holds one entry
			// fewer than the non-empty lines. A file with only a header gives an empty array, and
			// a file with no non-empty lines makes the length -1 and throws here.
			_sceneConfigs = new SceneConfig[LocalSceneConfigs.Length - 1];
			for (int x = 1; x < LocalSceneConfigs.Length; x++)
			{
				var line = LocalSceneConfigs[x];
				_sceneConfigs[x - 1] = new SceneConfig
				{
					sceneName = line[0],
					zoneLevel = float.TryParse(line[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float zl) ? zl : 1f,
					worldMapZoneName = line[2]
				};
			}

			StartCoroutine(OptionsCoroutine());

		}

		public void OnLowMemory()
        {
			Resources.UnloadUnusedAssets();
		}

		IEnumerator OptionsCoroutine()
		{
			// Global options need the save system to be initialized first. Each one defaults to
			// true when its key is absent.
			yield return new WaitWhile(() => !ESAsync.Initialized);
			haveSubtitles = ESAsync.LoadGlobal("HaveSubtitles", true);
			haveVibration = ESAsync.LoadGlobal("HaveVibration", true);
			haveDamageNumbers = ESAsync.LoadGlobal("HaveDamageNumbers", true);
		}

		public IEnumerator SceneLoaded()
		{
			// Time scale is restored first because a scene may load while the game is paused at
			// scale 0. That would leave the new scene frozen.
			Time.timeScale = 1;
			// One frame is skipped so the objects of the new scene exist before FindObjectOfType
			// runs.
			yield return null;

			var locFungus = FindObjectOfType<Fungus.Localization>();
			if (locFungus != null && gameLanguage != "")
			{
				locFungus.SetActiveLanguage(gameLanguage, true);
				locFungus.ActiveLanguage = gameLanguage;
			}
			GetComponent<PipelinesManager>()?.SwitchPipeline();


			// Menu, intro, loading and credits scenes never load progress. Persistent data is only
			// pulled in gameplay scenes.
			if (SceneManager.GetActiveScene().name != "MainMenuV2")
			{
				if (SceneManager.GetActiveScene().name != "TelvitorStudioIntro")
                {
					if (SceneManager.GetActiveScene().name != "LoadingScreenTutorial")
					{
						if (SceneManager.GetActiveScene().name != "FinalCredits")
						{
							achievements = AchievementController.Achievements;

							// LoadPersistentData reads the save, so it must wait until the save
							// system reports initialized.
							yield return new WaitUntil(() => ESAsync.Initialized);


							LoadPersistentData();
							MoreMountains.Tools.PersistentSingleton<QuestManager>.Instance.LoadStageAndLocalization();

						}
					}
				}

			}

        }
		private IEnumerator AspectRatio()
		{
			// Waiting for end of frame lets the clear and the rect change happen after the frame
			// has rendered. The black clear keeps the uncovered bars from showing stale pixels.
			yield return new WaitForEndOfFrame();
			GL.Clear(true, true, Color.black);

			float desiredRatio = 16f / 9f;
			// Current aspect divided by 16:9. At 1920x1200 this is 1.6 / 1.778 = 0.9, so the
			// viewport keeps full width, gets height 0.9 and sits at y 0.05, giving bars top and
			// bottom.
			float scaleheight = ((float)Screen.width / Screen.height) / desiredRatio; 
			Rect rect = Rect.zero;
			if (scaleheight < 1.0f)
			{
				rect.width = 1.0f;
				rect.height = scaleheight;
				rect.x = 0;
				rect.y = (1.0f - scaleheight) / 2.0f;
			}
			else 
			{
				// Wider than 16:9 gives pillarboxing instead. At 2560x1080 scaleheight is about
				// 1.333, so width is 0.75 and x is 0.125.
				float scalewidth = 1.0f / scaleheight;
				rect.width = scalewidth;
				rect.height = 1.0f;
				rect.x = (1.0f - scalewidth) / 2.0f;
				rect.y = 0;
			}

			// Passing true includes inactive cameras, so cameras enabled later also get the
			// letterbox. This runs once, so cameras created afterwards and later resolution
			// changes are not covered.
			Camera[] cameras = FindObjectsOfType<Camera>(true);
			foreach (Camera camera in cameras)
			{
				camera.rect = rect;
			}
		}
		private static readonly int UnscaledTime = Shader.PropertyToID("_UnscaledTime");
		/// <summary>
		/// WaitForSeconds uses scaled time, so during a pause at timeScale 0 the block never ends.
		/// </summary>
		public IEnumerator ForbidPauseForSecondsCoroutine(float seconds)
		{
			CantPause = true;
			yield return new WaitForSeconds(seconds);
			CantPause = false;
		}

		public void LoadKingSkills()
        {
			base.GetComponent<ResetKingSkills>().LoadSkills();
		}


		public void LoadPersistentData()
        {

			StartCoroutine(GetComponent<ResetKingSkills>().ResetSkillCoroutine());


			// Each key has a default used when it is absent. A fresh save therefore starts at zero
			// currency and level with 1060 dark matter required, the same as
			// baseRequiredDarkMatter.
			_difficulty = ESAsync.Load("difficulty", _difficulty);
			currentCoins = ESAsync.Load("Currency.CurrentCoins", 0);

			currentDarkMatter = ESAsync.Load("DarkMatter.CurrentDarkMatter", 0);
			requiredDarkMatter = ESAsync.Load("DarkMatter.RequiredDarkMatter", 1060);
			currentAbilityPoints = ESAsync.Load("DarkMatter.CurrentAbilityPoints", 0);
			currentPlayerLevel = ESAsync.Load("DarkMatter.CurrentPlayerLevel", 0);

			currentSecrets = ESAsync.Load("currentSecretsPlaceholder", 0);
			darkMaterials = ESAsync.Load("darkMaterials", 0);

			deathCount = ESAsync.Load("Progress.deathCounter", 0);
			hitsRecieved = ESAsync.Load("HitsRecieved", 0);

			

			// This perk is granted on every load whatever the save holds.
			KingPerks.AcquirePerk(KingPerks.PerkId.ItemSlot1);

			// The discovered state of each throne is keyed by its scene name. Two thrones sharing
			// a scene share one flag.
			foreach (KingThrone kt in thrones)
			{
				kt.available = ESAsync.Load("Throne.Discovered." + kt.sceneName, false);
			}

		}

		void Update()
		{
			// The unscaled time goes to shaders every frame, so effects keep animating while
			// timeScale is 0 during pause.
			Shader.SetGlobalFloat(UnscaledTime, Time.unscaledTime);
		}

		public virtual void Reset()
		{
			Points=0;
					MMTimeScaleEvent.Trigger(MMTimeScaleMethods.Set,1f,0f,false,0f,false);
			Paused=false;
			Singleton<GUIManager>.Instance.RefreshPoints();
			PointsOfEntry.Clear();
		}

		[NonSerialized]
		private KingThrone _throneFrom;
		[NonSerialized]
		private KingThrone _throneTo;
		public KingThrone ThroneFrom
        {
			get { return _throneFrom; }
			set { _throneFrom = value; }
        }
		public KingThrone ThroneTo
		{
			get { return _throneTo; }
			set { _throneTo = value; }
		}

		public void RespawninThrone()
        {
            // With no recorded throne scene the player respawns at the current level checkpoint
            // instead.
            if (LastThroneScene != "")
            {
				Scene CurrentThroneScene = SceneManager.GetActiveScene();

				// A different scene loads by name. The respawn finishes in waitForSceneLoad once
				// that scene is active, and it only does so while MustRespawninTrhone is still
				// true.
				if (CurrentThroneScene.name != LastThroneScene)
				{
					loadingDiferentScene = true;
					SceneManager.LoadScene(LastThroneScene);
					StartCoroutine(waitForSceneLoad());
				}
				else
				{
					// Throne checkpoints are matched by throneName and the rest by object name.
					// Both are compared with the stored checkpoint name, and a checkpoint with a
					// null name would throw here.
					CheckPoint cp = LevelManager.Instance.Checkpoints.FirstOrDefault(cp => (cp.throne?cp.throneName:cp.name).Equals(LastThroneCheckPointOtherScene));
					if (cp != null) 
					{
						if (cp.throne) LastThroneCheckPoint = cp;
						else if (cp.miniThrone) LastMiniThroneCheckPoint = cp;
						cp.SpawnPlayer(LevelManager.Instance.Players[0]);
						KingVariables._health.CurrentHealth = KingVariables._health.InitialHealth;
						MustRespawninTrhone = false;
					}

				}
			}
			else 
			{
				LevelManager.Instance.CurrentCheckPoint.SpawnPlayer(LevelManager.Instance.Players[0]);
				MustRespawninTrhone = false;
			}
		}

		IEnumerator waitForSceneLoad()
		{
			// The loop ends early if something else clears MustRespawninTrhone, which skips the
			// spawn. The flag is then cleared in every case.
			while (SceneManager.GetActiveScene().name != LastThroneScene && MustRespawninTrhone)
			{
				yield return null;
			}

			if(SceneManager.GetActiveScene().name == LastThroneScene && MustRespawninTrhone)
			{
				// GameObject.Find needs the stored name to be an active object in the loaded
				// scene, otherwise GetComponent is called on null.
				CheckPoint CheckPointObject = GameObject.Find(LastThroneCheckPointOtherScene).GetComponent<CheckPoint>();
				LastThroneCheckPoint = CheckPointObject;
				LastThroneCheckPoint.SpawnPlayer(LevelManager.Instance.Players[0]);
				KingVariables._theKing.GetComponent<Health>().CurrentHealth = KingVariables._theKing.GetComponent<Health>().InitialHealth;
			}

			MustRespawninTrhone = false;
		}

		public virtual void ReloadDifficultyMode()
        {
			if(LastThroneScene != "") {
				LevelManager.Instance.GotoLevel(LastThroneScene);
				StartCoroutine(waitForDifficulSceneLoad());
			} else {
				LevelManager.Instance.GotoLevel(SceneManager.GetActiveScene().name);
			}
		}

		IEnumerator waitForDifficulSceneLoad()
		{
			// Waits for the level left behind to go, as the throne's own scene has its name too.
			LevelManager levelLeft = LevelManager.Instance;
			do {
				yield return null;
			} while(levelLeft != null || SceneManager.GetActiveScene().name != LastThroneScene || SceneManager.sceneCount > 1);

			Scene CurrentThroneScene = SceneManager.GetActiveScene();

			if (CurrentThroneScene.name == LastThroneScene) {
				CheckPoint CheckPointObject = GameObject.Find(LastThroneCheckPointOtherScene).GetComponent<CheckPoint>();
				LastThroneCheckPoint = CheckPointObject;

				KingVariables._Character.transform.position = LastThroneCheckPoint.transform.position;
			}
			// The pause menu is closed after the move, so the difficulty reload always leaves the
			// game unpaused.
			UnPause(PauseMethods.PauseMenu);
        }

		/// <summary>
		/// Adds the specified number of points to the current game points.
		/// </summary>
		/// <param name="pointsToAdd">Points to add.</param>
		public virtual void AddPoints(int pointsToAdd)
		{
			Points+=pointsToAdd;
			Singleton<GUIManager>.Instance.RefreshPoints();	
		}

		/// <summary>
		/// Sets the current game points to the specified number.
		/// </summary>
		/// <param name="points">Points.</param>
		public virtual void SetPoints(int points)
		{
			Points=points;
			Singleton<GUIManager>.Instance.RefreshPoints();		
		}

		protected virtual void SetActiveInventoryInputManager(bool status)
		{
			_inventoryInputManager = (InventoryInputManager)FindObjectOfType(typeof(InventoryInputManager));
			
			if (_inventoryInputManager != null)
			{	
				_inventoryInputManager.enabled = status;
			}
		}

		/// <summary>
		/// Puts the game in pause state
		/// </summary>
		public virtual void Pause(PauseMethods pauseMethod = PauseMethods.PauseMenu)
		{
			// Pausing is blocked while CantPause holds and the game is running. CantUnPause blocks
			// both directions, because this method also resumes the game.
			if (((CantPause == true) && (Time.timeScale > 0.0f)) || CantUnPause == true )
			{
				return;
			}
			// The pause menu cannot open over the inventory.
			if ((pauseMethod == PauseMethods.PauseMenu) && (_inventoryOpen))
				return;
			
			// This call toggles. When already paused it raises UnPause as an event instead of
			// resuming directly.
			if(Time.timeScale > 0.0f)
			{
				Time.timeScale = 0.0f;
				Instance.Paused = true;
				KingVariables._kingAnimator.SetBool("Pause", true);
				if((Singleton<GUIManager>.Instance != null) && (pauseMethod == PauseMethods.PauseMenu))
				{
					Singleton<GUIManager>.Instance.SetPause(true);	
					_pauseMenuOpen = true;
					SetActiveInventoryInputManager(false);
				}
				// NoPauseMenu marks the pause as owned by the inventory, which blocks the pause
				// menu until UnPause clears it.
				if(pauseMethod == PauseMethods.NoPauseMenu)
				{
					_inventoryOpen = true;
				}
			}
			else
			{
				CorgiEngineEvent.Trigger(CorgiEngineEventTypes.UnPause);
			}	
			// The character pause is toggled on every call that passes the guards, so it must stay
			// matched with the pause state.
			LevelManager.Instance.ToggleCharacterPause();
		}

		public virtual void Map(PauseMethods pauseMethod = PauseMethods.PauseMenu)
		{
			// Unlike Pause, CantUnPause is not checked here, so the map can still close while it
			// is set.
			if (((CantPause == true) && (Time.timeScale > 0.0f)))
			{
				return;
			}
			if ((pauseMethod == PauseMethods.PauseMenu) && (_inventoryOpen))
				return;

			if (Time.timeScale > 0.0f)
			{
				Time.timeScale = 0.0f;
				Instance.Paused = true;
				KingVariables._kingAnimator.SetBool("Pause", true);
				if ((Singleton<GUIManager>.Instance != null) && (pauseMethod == PauseMethods.PauseMenu))
				{
					Singleton<GUIManager>.Instance.SetMap(true);
					_selectMenuOpen = true;
					SetActiveInventoryInputManager(false);
				}
				if (pauseMethod == PauseMethods.NoPauseMenu)
				{
					_inventoryOpen = true;
				}
			}
			else
			{
				CorgiEngineEvent.Trigger(CorgiEngineEventTypes.UnMap);
			}
			LevelManager.Instance.ToggleCharacterPause();
		}

		/// <summary>
		/// Resets the game to a normal state
		/// </summary>
		public virtual void UnPause(PauseMethods pauseMethod = PauseMethods.PauseMenu)
		{
			Time.timeScale = 1f;
			Instance.Paused=false;
			// The animator's Pause bool is cleared a few frames later rather than immediately.
			StartCoroutine(DisableAnimatorPause());
			if ((Singleton<GUIManager>.Instance != null) && (pauseMethod == PauseMethods.PauseMenu))
			{
					Singleton<GUIManager>.Instance.SetPause(false);
					_pauseMenuOpen = false;
					_selectMenuOpen = false;
				
				
				SetActiveInventoryInputManager(true);
			}

			if(_inventoryOpen == true)
			{
				_inventoryOpen = false;
			}
		}

		public virtual void UnMap(PauseMethods pauseMethod = PauseMethods.PauseMenu)
		{
			Time.timeScale = 1f;
			Instance.Paused = false;
			StartCoroutine(DisableAnimatorPause());
			if ((Singleton<GUIManager>.Instance != null) && (pauseMethod == PauseMethods.PauseMenu))
			{
				Singleton<GUIManager>.Instance.SetMap(false);
				_pauseMenuOpen = false;
				_selectMenuOpen = false;


				SetActiveInventoryInputManager(true);
			}

			if (_inventoryOpen == true)
			{
				_inventoryOpen = false;
			}
		}
		IEnumerator DisableAnimatorPause()
		{
			// Four frames pass before the flag clears. The animator can be gone by then after a
			// scene change, hence the null check.
			yield return null;
			yield return null;
			yield return null;
			yield return null;
			if (KingVariables._kingAnimator != null)
			{
				KingVariables._kingAnimator.SetBool("Pause", false);
			}
		}

		/// <summary>
		/// Resets the entire progress for all saved files.
		/// </summary>
		public virtual void ResetAllSaves()
		{
		}

		/// <summary>
		/// Returns true if the player has chosen to force a specific type of controller
		/// </summary>
		/// <returns></returns>
		public virtual bool CheckIfControllerForced()
		{
			return ((forceKeyboard || forcePlaystation || forceXbox || forceSwitch));
		}
		
		/// <summary>
		/// Stores the points of entry.
		/// </summary>
		/// <param name="levelName">Level name.</param>
		/// <param name="entryIndex">Entry index.</param>
		public virtual void StorePointsOfEntry(string levelName, int entryIndex, Character.FacingDirections facingDirection)
		{
			// Each level keeps at most one entry. A repeat store overwrites the index and facing
			// direction in place.
			if (PointsOfEntry.Count>0)
			{
				foreach (PointsOfEntryStorage point in PointsOfEntry)
				{
					if (point.LevelName == levelName)
					{
						point.PointOfEntryIndex = entryIndex;
						point.FacingDirection = facingDirection;
						return;
					}
				}
			}
				
			PointsOfEntry.Add(new PointsOfEntryStorage(levelName, entryIndex, facingDirection));
		}

		/// <summary>
		/// Returns the stored point of entry for the lelvel specified in parameters
		/// </summary>
		/// <returns>The points of entry.</returns>
		/// <param name="levelName">Level name.</param>
		public virtual PointsOfEntryStorage GetPointsOfEntry(string levelName)
		{	
			if (PointsOfEntry.Count>0)
			{
				foreach (PointsOfEntryStorage point in PointsOfEntry)
				{
					if (point.LevelName == levelName)
					{
						return point;
					}
				}
			}
			// Null means nothing is stored for the level, so callers must handle it.
			return null;
		}

		/// <summary>
		/// Clears the stored point of entry for the level specified in parameters
		/// </summary>
		/// <param name="levelName">Level name.</param>
		public virtual void ClearPointOfEntry(string levelName)
		{
			if (PointsOfEntry.Count>0)
			{
				foreach (PointsOfEntryStorage point in PointsOfEntry)
				{
					if (point.LevelName == levelName)
					{
						// Break is needed right after Remove, because continuing to iterate a
						// modified list would throw.
						PointsOfEntry.Remove(point);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Clears all stored points of entry.
		/// </summary>
		public virtual void ClearAllPointsOfEntry()
		{
			PointsOfEntry.Clear();
		}

		/// <summary>
		/// Stores the selected character for the game to load it.
		/// </summary>
		/// <param name="selectedCharacter">Selected character.</param>
		public virtual void StoreSelectedCharacter(Character selectedCharacter)
		{
			StoredCharacter = selectedCharacter;
		}

		/// <summary>
		/// Clears the selected character when the game loads.
		/// </summary>
		public virtual void ClearSelectedCharacter()
		{
			StoredCharacter = null;
		}


		/// <summary>
		/// When we get a MMGameEvent, we check for what's going on, and do various things based on it
		/// </summary>
		/// <param name="gameEvent">Game event.</param>
		public virtual void OnMMEvent(MMGameEvent gameEvent)
		{   
			switch (gameEvent.EventName)
			{
				case "inventoryOpens":
					// Both inventory events call Pause, which toggles, so opening pauses and
					// closing resumes.
					Pause(PauseMethods.NoPauseMenu);
					break;

				case "inventoryCloses":
					{
						Pause(PauseMethods.NoPauseMenu);
						break;
					}
			}
		}

		public virtual void OnMMEvent(CorgiEngineEvent engineEvent)
		{
			switch (engineEvent.EventType)
			{
				case CorgiEngineEventTypes.Pause:
					Pause(PauseMethods.PauseMenu);
					break;
				case CorgiEngineEventTypes.Map:
					Map(PauseMethods.PauseMenu);
					break;
				case CorgiEngineEventTypes.UnPause:
					UnPause(PauseMethods.PauseMenu);
					break;
				case CorgiEngineEventTypes.UnMap:
					UnMap(PauseMethods.PauseMenu);
					break;
			}
		}

		public virtual void OnMMEvent(CorgiEnginePointsEvent pointEvent)
		{
			switch (pointEvent.PointsMethod)
			{
				case PointsMethods.Add:
					AddPoints(pointEvent.Points);
					break;

				case PointsMethods.Set:
					SetPoints(pointEvent.Points);
					break;
			}
		}

		/// <summary>
		/// OnEnable, we start listening to events.
		/// </summary>
		protected virtual void OnEnable()
		{
			this.MMEventStartListening<MMGameEvent>();
			this.MMEventStartListening<CorgiEngineEvent>();
			this.MMEventStartListening<CorgiEnginePointsEvent>();
			// The cursor is shown again here even though Awake hid it.
			Cursor.visible = true;
		}

		/// <summary>
		/// OnDisable, we stop listening to events.
		/// </summary>
		protected virtual void OnDisable()
		{
			this.MMEventStopListening<MMGameEvent>();
			this.MMEventStopListening<CorgiEngineEvent>();
			this.MMEventStopListening<CorgiEnginePointsEvent>();
		}

		protected virtual void OnDestroy()
		{
			Application.lowMemory -= OnLowMemory;
			this.MMEventStopListening<MMGameEvent>();
			this.MMEventStopListening<CorgiEngineEvent>();
			this.MMEventStopListening<CorgiEnginePointsEvent>();
		}


		/// SAVE MONEY AND DARK MATTER
		/// <summary>
		/// Money && DarkMatter
		/// </summary>
        #region MoneyAndDarkMatter
		[Header("Currency")]
		public bool canPickCoins = true;
		public int currentCoins;
		[Header("Potion")]
		public GameObject potionPrefab;

		[Header("DarkMatter")]
		public bool canPickDarkMatter = true;
		[Header("DarkPortal")]
		public GameObject darkPortalPrefab;
		public int currentDarkMatter;
		/// <summary>
		/// Amount of dark matter you need to level up
		/// </summary>
		public int requiredDarkMatter = 1060;
		/// <summary>
		/// Amount of dark matter that you need to level up for the first time.
		/// </summary>
		public int baseRequiredDarkMatter = 1060;
		public int currentAbilityPoints;
		public int currentPlayerLevel;
		public int hitsRecieved;
		public int currentSecrets;
		/// <summary>
		/// Amount of dark matter needed to level up for each level 
		/// increases by a constant of 25%.
		/// </summary>
		public float decimalDivider = 25f;
		#endregion
		////////////////////////////////////////////

		/// SAVE SCENE, THRONE, HOW TO THEN LOAD AND OTHERS
		/// <summary>
		/// Scene, Throne, Load
		/// </summary>
		#region SceneAndThrone
        public IEnumerator ActivateGameLogo()
        {
			saveLogo.SetActive(true);
			// The logo stays for four seconds of scaled time, so it stays visible longer while the
			// game is paused.
			yield return new WaitForSeconds(4);
			saveLogo.SetActive(false);
        }
		[HideInInspector]
		public bool loadingDiferentScene = false;
		#endregion
		////////////////////////////////////////////


		/// CHARACTER INTERNAL
		/// <summary>
		/// All the character behavior
		/// </summary>
        #region CharacterInternal
		[Header("Character Internal")]
		public bool introFreeze = false;
		public GameObject KingTinySoul;
		public GameObject KingNormalSoul;
		[HideInInspector]
		public bool freezeKingGravityOff = false;
		[HideInInspector]
		public bool lvlUp = false;
		#endregion
		////////////////////////////////////////////

		/// LEVEL PREFAB LOAD
		/// <summary>
		/// The level of the prefab
		/// </summary>
		#region LeveLoadPrefab
		[Header("Level Debug")]
		public bool LevelDebug;
		#endregion
		////////////////////////////////////////////

		/// SAVE TIMER
		/// <summary>
		/// Timer run
		/// </summary>

		#region Timer
		[Header("Timer")]
		public bool timerStart;
		public float seconds;
		public float minutes;
		public float milisec;
		#endregion
		////////////////////////////////////////////

		/// SS6 DEATH COUNTER
		/// <summary>
		/// Counter death to put on the save file
		/// </summary>
        #region deathCounter
		[Header("Death Counter")]
		public int deathCount;
		#endregion
		////////////////////////////////////////////

		/// OTHER
		/// <summary>
		/// Other minor stuff
		/// </summary>
        #region OTHER
		public AchievementController achievements;
		[Header("Secrets")]
		public int totalSecrets = 16;
		[Header("Save Logo")]
		public GameObject saveLogo;
		#endregion
		////////////////////////////////////////////

		/// GameManager OPTIONS DIFICULTY
		/// <summary>
		/// GameManager options when you play the game
		/// </summary>
        #region OPTIONS
		[Header("Options")]
		public bool vibration;
		public bool fpsCounter = false;
		#endregion
		////////////////////////////////////////////

		public bool isDemoForge = false;
		public bool skipIntroCutscene = false;

		/// THRONES REPLENISH ENEMIES AND OTHER VARIABLES
		/// <summary>
		/// Thrones replenish enemies and other variables
		/// Thrones enemies lifebar modifier (modify enemies health and damage at battles)
		/// </summary>
        #region OPTIONS1
		[Header("Thrones")]
		public KingThrone[] thrones = new KingThrone[0];
		/// <summary>
		/// Scales enemy health and damage in throne battles.
		/// </summary>
		public float mobsLifeModifier = 0.37f;
		#endregion
		////////////////////////////////////////////

		public bool haveVibration = true;
		public bool haveSubtitles = true;
		public bool haveDamageNumbers = true;

		/// GameManager OPTIONS DIFICULTY
		/// <summary>
		/// GameManager options when you play the game
		/// </summary>
		#region SCENE SWITCH
		[Header("Scenes Config")]
		[SerializeField]
		private TextAsset sceneConfigFile;
		private SceneConfig[] _sceneConfigs;

        public SceneConfig[] SceneConfigs => _sceneConfigs;
        /// <summary>
        /// First throws when no entry matches the active scene name, and it throws on a null array
        /// if Start has not run yet.
        /// </summary>
        public SceneConfig CurrentSceneConfig => _sceneConfigs.First(sc => SceneManager.GetActiveScene().name.Equals(sc.sceneName));
        #endregion
        ////////////////////////////////////////////

		public bool fromMainMenu = false;

		/// SAVE MANAGEMENT UI
		/// <summary>
		/// Sets all the save slots thumbnails for the highlight menu
		/// </summary>
        #region SAVE
		[Header("Save Thumbnails")]
		public Texture2D save1Thumbnail;
		public Texture2D save2Thumbnail;
		public Texture2D save3Thumbnail;
		public Texture2D save4Thumbnail;
		public Texture2D save5Thumbnail;
		#endregion
		////////////////////////////////////////////

		/// CONTROLLER LEGENDS SHOW
		/// <summary>
		/// Hide the controller legends 
		/// </summary>
		#region ControllerShow
		[BoxGroup("Controller Legend Show")]
		[HideIf(EConditionOperator.Or, new string[]{"forcePlaystation", "forceXbox", "forceSwitch"})]
		public bool forceKeyboard = false;

		[BoxGroup("Controller Legend Show")]
		[HideIf(EConditionOperator.Or, new string[]{"forceKeyboard", "forceXbox", "forceSwitch"})]
		public bool forcePlaystation = false;

		[BoxGroup("Controller Legend Show")]
		[HideIf(EConditionOperator.Or, new string[]{"forcePlaystation", "forceKeyboard", "forceSwitch"})]
		public bool forceXbox = false;

		[BoxGroup("Controller Legend Show")]
		[HideIf(EConditionOperator.Or, new string[]{"forcePlaystation", "forceXbox", "forceKeyboard"})]
		public bool forceSwitch = false;
		#endregion
		////////////////////////////////////////////

		/// DARK MATERIALS
		/// <summary>
		/// DarkMaterials for abilities and ascending dark matter level and experience
		/// </summary>
		#region DarkMetials
		[Header("DarkMaterials")]
		public int darkMaterials = 0;
		#endregion
		////////////////////////////////////////////

		/// OTHER VARIABLES
		/// <summary>
		/// Gameplay and scene variables
		/// </summary>
		#region OTHER VARIABLES
		[Header("Other Variables ReadOnly")]
		[ReadOnly]
		public bool inThrone = false;
		[ReadOnly]
		public bool inStandUpThrone = false;
		public bool firstSave = true;

		[ReadOnly]
		public float StartSceneZCameraZoom = 0;
		[ReadOnly]
		public GameObject PreviousCameraTriggerZoom;
		[ReadOnly]
		public Vector3 PreviousCameraTriggerZoomPosition;
		[ReadOnly]
		public bool InTriggerZoom = false;
		public Difficulty _difficulty;
		public string gameLanguage;
		[HideInInspector]
		public bool avoidPauseJump = false;
		[HideInInspector]
		public bool avoidNormalState = false;
		[HideInInspector]
		public string sceneToLoad;
		#endregion
		////////////////////////////////////////////
	}
}
