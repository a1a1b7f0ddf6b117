/*
 * Runs the whole game from one scene component. Awake and Start prepare the screen, the save data
 * and the shared GUI objects, and then each Update routes input, timers and animations according
 * to the static GameState. Almost all state is static, so other classes read and write the same
 * fields (tap data, object lists, objective counters, GUI handles) and call these methods
 * directly. The start screen leads to the main menu through OpenMainMenu, a level starts through
 * StartNewGame, and QuitLevel goes back, with each step tearing down the previous GUI before
 * instantiating the next. Taps go through StartTap and StopTap, which choose between scrolling the
 * active GuiScroll, pressing a button registered in GuiButtons, and casting a spell inside the
 * fort zone.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts;
using UnityEngine;

namespace Assets.Scripts
{
	public class Main : MonoBehaviour
	{	
		/// <summary>
		/// Result type of CheckForObjectivesCompletedOrFailed; Failed is also what that method
		/// returns when no unresolved objective of the asked type exists in the current level.
		/// </summary>
		public enum ObjectiveState
		{
			InProgress,
			Failed,
			Completed
		}
		public enum GameStates
		{
			Game,
			MainMenu,
			StartCinematic,
			StartScreen
		}
		public enum MainMenuTabs
		{
			Levels,
			Upgrades,
			Bank,
			Settings
		}
		/// <summary>
		/// Set only outside the editor, by ApplicationPause; while it is true,
		/// NotificationAnimation does not advance the notification timer.
		/// </summary>
		public static bool ApplicationPaused = false;
		/// <summary>
		/// Raised when the application reports a pause and never cleared in this class.
		/// </summary>
		public static bool LeftApplication = false;
		public const Main.GameStates StartGameState = Main.GameStates.StartCinematic;
		public const Main.MainMenuTabs StartMainMenuTab = Main.MainMenuTabs.Levels;
		public const int LevelMapShowAdditionalLockedLevels = 1;
		public const int LevelMapShowAdditionalHiddenLevels = 4;
		public const float LevelMapInterval = 0.37f;
		public const string LevelMapSpriteNameLocked = "level_on_map_locked";
		public const string LevelMapSpriteNameComplete = "level_on_map_complete_";
		private const float GuiResizingTimeOnStart = 2;
		/// <summary>
		/// Replaced in Awake by Screen.dpi, falling back to ScreenDefaultDpi when the platform
		/// reports 1 or less.
		/// </summary>
		public static float ScreenDpi = ScreenDefaultDpi;
		public static Terrain.TerrainType CurrentTerrain;
		public static AudioSource SoundSource;
		public static int ProgressStars;
		/// <summary>
		/// Ring of recent tap positions in world space, newest at index 0; TrackTapPosition shifts
		/// it once per frame, so index k holds the position from k frames ago, and StartTap refills
		/// every slot so a new tap never inherits an old one.
		/// </summary>
		public static Vector2[] TapLastPositions = new Vector2[TapLastPositionCount];
		public static bool TapPressed;
		public static int TapFingerId;
		public static bool GamePaused;
		public static bool DialogWindowActive;
		public static bool SelectLevelWindowActive;
		public static bool SelectUpgradeWindowActive;
		/// <summary>
		/// Starts in StartCinematic, matching StartGameState, which is why Start creates the intro
		/// cinematic on launch.
		/// </summary>
		public static GameStates GameState = GameStates.StartCinematic;
		public static MainMenuTabs MainMenuTab = MainMenuTabs.Levels;
		public static bool ScrollingLocked;
		public static bool ButtonsScrollLocked;
		public static int CurrentMaximumWaves;
		public static int CurrentWaveNumber;
		public static bool MusicReseted;
		/// <summary>
		/// Seconds left during which OnUpdate repositions the fort and touch zone on every frame;
		/// Start sets it to GuiResizingTimeOnStart and OnUpdate counts it down to 0.
		/// </summary>
		public static float GuiResizing;
		public static GameObject SelectedButton;
		public static Upgrades.UpgradeType CurrentUpgrade = Upgrades.UpgradeType.None;
		/// <summary>
		/// Shared object lists that other classes fill; CloseGame empties Monsters, Spells and
		/// SpawningMonsters and asks each effect to remove itself.
		/// </summary>
		public static List<GameObject> Monsters = new List<GameObject>();
		public static List<GameObject> Spells = new List<GameObject>();
		public static List<GameObject> Effects = new List<GameObject>();
		public static List<GameObject> TextEffects = new List<GameObject>();
		/// <summary>
		/// Registry of clickable GUI sprites checked for focus and presses; entries can become null
		/// when their objects are destroyed, which CheckForButtonsFocused prunes, while most other
		/// loops here call GetComponent on every entry directly.
		/// </summary>
		public static List<GameObject> GuiButtons = new List<GameObject>();
		public static List<SpawningMonster> SpawningMonsters = new List<SpawningMonster>();
		public static Tutorial.TutorialSteps CurrentTutorialStep;
		public static int CurrentTutorialObjectiveMaxProgress;
		public static int CurrentTutorialObjectiveHideHintProgress;
		public static int CurrentTutorialObjectiveProgress;
		public static IapPurchaser MainIapPurchaser;
		public static GameObject PlayerFort;
		public static GameObject Hero;
		public static GameObject EffectsPool;
		public static GameObject TextEffectsPool;
		public static GameObject EffectsParent;
		public static GameObject TextEffectsParent;
		public static GameObject GuiGame;
		public static GameObject GuiPause;
		public static GameObject GuiGameName;
		public static GameObject GuiDialog;
		public static GameObject GuiMainMenu;
		public static GameObject GuiLevelSelect;
		public static GameObject GuiLevelMap;
		public static GameObject GuiUpgrades;
		public static GameObject GuiUpgradeWindow;
		public static GameObject GuiBank;
		public static GameObject GuiSettings;
		public static GameObject GuiLocalesWindow;
		public static GameObject GuiCursor;
		public static GameObject GuiCompleteLevel;
		public static GameObject GuiTouchZone;
		public static GameObject GuiLevelTitle;
		/// <summary>
		/// Timeline in seconds for the level title: it slides in from -2 to -1.5, holds until 1.5
		/// and slides out until 2, so one showing lasts 4 seconds.
		/// </summary>
		private static readonly float[] LevelTitleAnimationStates = new float[]{-2, -1.5f, 1.5f, 2};
		public static GameObject GuiDamageBorders;
		public static GameObject GuiNotification;
		/// <summary>
		/// Same timeline shape for notifications, with the ends at ±2.25, so a notification lasts
		/// 4.5 seconds and its slides take 0.75 seconds each.
		/// </summary>
		private static readonly float[] NotificationAnimationStates = new float[]{-2.25f, -1.5f, 1.5f, 2.25f};
		public static GameObject GuiBankHighlight;
		public static GameObject GuiRateGameWindow;
		public static GameObject GuiAbout;
		public static GameObject CinematicOnStart;
		public static GameObject Trash;
		public static GameObject MusicObject;
		public static GameObject ScrollingObject;
		/// <summary>
		/// Screen position where the current drag started; scroll offsets are measured from it.
		/// </summary>
		public static Vector2 ScrollingStartTapPosition;
		/// <summary>
		/// Screen position of the tap three frames back, used by StopTap to estimate fling speed.
		/// </summary>
		public static Vector2 ScrollingLastTapPosition;
		/// <summary>
		/// Scroll position of the scrolled object when the drag started.
		/// </summary>
		public static Vector2 ScrollingStartPosition;
		public static bool ScrollingNow;
		private static readonly Color ColorUpgradeButtonUnlockedUnfocused = new Color(0.75f, 0.75f, 0.75f, 1f);
		private static readonly Color ColorUpgradeButtonUnlockedFocused = new Color(1f, 1f, 1f, 1f);
		private static readonly Color ColorUpgradeButtonLockedUnfocused = new Color(0.25f, 0.25f, 0.25f, 1f);
		private static readonly Color ColorUpgradeButtonLockedFocused = new Color(0.4f, 0.4f, 0.4f, 1f);
		private static readonly Color ColorUpgradeBuyableYes1 = new Color(0f, 1f, 0f, 0.05f);
		private static readonly Color ColorUpgradeBuyableYes2 = new Color(0f, 1f, 0f, 0.25f);
		private static readonly Color ColorUpgradeBuyableNo = new Color(1f, 0f, 0f, 0.15f);
		private static readonly Color ColorUpgradeBuyableMax = new Color(0f, 0f, 0f, 0f);
		private static readonly Color ColorUpgradeBuyableLocked = new Color(0f, 0f, 0f, 0f);
		private static readonly Color ColorUpgradeProgressTextMaxNo = new Color(0.75f, 0.75f, 0.75f, 1f);
		private static readonly Color ColorUpgradeProgressTextMaxYes = new Color(0.475f, 0.475f, 0.475f, 1f);
		private static readonly Color ColorUpgradeProgressTextLocked = new Color(0.275f, 0.275f, 0.275f, 1f);
		private static readonly Color ColorUpgradeTextBuyableYes = new Color(0.75f, 0.75f, 0.75f, 1f);
		private static readonly Color ColorUpgradeTextBuyableNo = new Color(0.75f, 0, 0, 1);
		private static readonly Color ColorDialogTextBuyableYes = new Color(0.75f, 0.75f, 0.75f, 1f);
		private static readonly Color ColorDialogTextBuyableNo = new Color(0.75f, 0, 0, 1);
		private static readonly Color ColorUpgradeBuyButtonLocked = new Color(0.5f, 0.5f, 0.5f, 1f);
		private static readonly Color ColorUpgradeButtonUnfocused = new Color(0.75f, 0.75f, 0.75f, 1f);
		/// <summary>
		/// Combo counter and its remaining window; ComboTimeExpires drains the window with scaled
		/// time and clears both when it runs out.
		/// </summary>
		public static int CurrentCombo;
		public static float ComboTimeLeft;
		public const float ComboTime = 0.25f;
		private static readonly Color ColorLevelCompleteBackground = new Color(0, 0, 0, 0.65f);
		private static readonly Color ColorLevelFailedBackground = new Color(0.1f, 0, 0, 0.65f);
		private static readonly Color ColorTouchRedZone = new Color(0, 0, 0, 0.25f);
		private static readonly Color ColorTouchGreenZone = new Color(0, 1, 0, 0.175f);
		private static readonly Color ColorTouchGreenZoneText = new Color(0, 1, 0, 0.5f);
		public static readonly Color ColorDamageBordersBlood = new Color(0.75f, 0, 0, 0.4f);
		public static readonly Color ColorDamageBordersBlock = new Color(0.5f, 0.5f, 0.5f, 0.3f);
		public static readonly Color ColorDamageBordersEarthquake = new Color(0.3f, 0.25f, 0.2f, 0.8f);
		private static readonly Color ColorTextObjectiveCompletedBefore = new Color(0.543f, 0.543f, 0.543f, 0.5f);
		private static readonly Color ColorCheckObjectiveCompletedBefore = new Color(1, 1, 1, 0.5f);
		private static readonly Color ColorOldEarnedStars = new Color(1, 1, 1, 0.45f);
		private static readonly Color ColorLevelFeaturedMonster = new Color(1, 1, 1, 1);
		public static readonly Color ColorHintText = new Color(0.85f, 0.775f, 0.75f, 0.9f);
		public static readonly Color ColorLevelTitleNewLevel = new Color(0.85f, 0.775f, 0.75f, 0.5f);
		public static readonly Color ColorLevelTitleNewWave = new Color(0.85f, 0.775f, 0.75f, 0.5f);
		public static readonly Color ColorLevelTitleBoss = new Color(0.85f, 0.775f, 0.75f, 0.5f);
		/// <summary>
		/// The fort sits at 40% of the screen height from the bottom, and the same fraction plus
		/// the touch intervals bounds the zone where taps cast spells.
		/// </summary>
		public const float PlayerFortScreenPart = 0.4f;
		public const float PlayerFortBreakingShift = 0.01f;
		public const float PlayerFortWallTouchInterval = 0.05f;
		public const float PlayerFortWallTouchIntervalEscape = 0.03f;
		/// <summary>
		/// Multiplied by the screen width and subtracted from the screen height to place the
		/// dispell border.
		/// </summary>
		private const float DispellPositionY = 1.625f;
		public static int CurrentLevel;
		public static Balance.Objective[] CurrentObjectives;
		public static List<Balance.LevelFeature> CurrentLevelFeatures = new List<Balance.LevelFeature>();
		public static bool ControlsLocked;
		/// <summary>
		/// One slot per objective: 0 unresolved, 1 completed in an earlier play, 2 completed in
		/// this play, -1 failed in this play; SetObjectivesCompleted always allocates three slots.
		/// </summary>
		public static int[] ObjectivesCompleted;
		public static bool ObjectiveDamageReceived;
		public static bool ObjectiveUsedNotFireSpell;
		public static bool ObjectiveSpellMissed;
		public static bool ObjectiveComboPerformed;
		public static int ObjectiveFrozenMonstersKilled;
		public static int ObjectiveFireballMonstersKilled;
		public static int ObjectivePyroblastMonstersKilled;
		public static int ObjectiveWindflawMonstersKilled;
		public static int ObjectiveAcidcloudMonstersKilled;
		public static int ObjectiveThunderstormMonstersKilled;
		/// <summary>
		/// Guard so the reward and result setup in LevelCompleteAnimation runs once per level;
		/// StartNewGame and CloseGame clear it.
		/// </summary>
		private static bool _levelCompleteAnimationStarted;
		/// <summary>
		/// Seconds left in the results slide-in, counting down from LevelCompleteAminationMax.
		/// </summary>
		private static float _levelCompleteAnimation;
		/// <summary>
		/// Set by GameOver; makes LevelCompleted true and switches the results screen to defeat.
		/// </summary>
		private static bool _fortDestroyed;
		private static float _levelTitleAnimation;
		private static float _notificationAnimation;
		private static float _damageBordersAnimation;
		private static Color _damageBordersColor;
		/// <summary>
		/// Shard effects spawned by GameOver: count, random speed range and the horizontal spread
		/// in world units.
		/// </summary>
		private const int DestroyFortEffectsCount = 15;
		private const float DestroyFortEffectMinSpeed = 3;
		private const float DestroyFortEffectMaxSpeed = 6.5f;
		private const float DestroyFortEffectSpreadWidth = 7;
		public const float ScreenDefaultDpi = 160; // default unit is dpi
		public const float InchToCentimeters = 2.54f; // 1 inch = 2.54 centimeters
		/// <summary>
		/// Length of the TapLastPositions history.
		/// </summary>
		private const int TapLastPositionCount = 50;
		private const int MaxFps = 120;
		private const float ShowTouchZoneMax = 1.25f;
		private const float LevelCompleteAminationMax = 1.5f;
		private const float DamageBordersAnimationMax = 0.35f;
		/// <summary>
		/// Screen size seen on the previous frame, compared in OnUpdate to detect resolution
		/// changes.
		/// </summary>
		private static int _lastScreenWidth;
		private static int _lastScreenHeight;
		/// <summary>
		/// Runs before Start, so the save data, DPI and screen setup are ready when Start reads
		/// Save.SoundVolume and builds the GUI.
		/// </summary>
		void Awake()
		{
			Application.runInBackground = true;
			SetMaxScreenResolution();
			Application.targetFrameRate = MaxFps;
			ScrollingNow = false;
			ScrollingLocked = false;
			CurrentTerrain = Terrain.TerrainType.Standard;

			// Some platforms report no DPI; values of 1 or less fall back to 160.
			ScreenDpi = Screen.dpi;
			if (ScreenDpi <= 1) // не определилось
			{
				ScreenDpi = ScreenDefaultDpi;
			}

			// The two conditions below are exact complements, so exactly one branch runs: an
			// existing key whose value is not 1 loads the save from disk, while a missing key or a
			// value of 1 starts from default progress and reports a first launch.
			if (PlayerPrefs.HasKey("first_game") && PlayerPrefs.GetInt("first_game") != 1)
			{
				Save.ReadFromDisk();
			}
			
			if (!PlayerPrefs.HasKey("first_game") || PlayerPrefs.GetInt("first_game") == 1)
			{
				Save.SetDefaultProgress();
				GameAnalytics.FirstGameLaunch();
			}

			// The AudioSource must sit on the same GameObject; Start and SoundOnOff set its
			// volume.
			SoundSource = gameObject.GetComponent<AudioSource>();
			ControlsLocked = false;
			// запрещаем автоматический поворот
			Screen.autorotateToLandscapeLeft = false;
			Screen.autorotateToLandscapeRight = false;
			Screen.autorotateToPortrait = true;
			Screen.autorotateToPortraitUpsideDown = true;

			// With only the two portrait flags enabled, AutoRotation lets the device turn between
			// upright and upside-down portrait but not into landscape.
			Screen.orientation = ScreenOrientation.AutoRotation;
			
		}

		/// <summary>
		/// Creates the shared scene objects, resets the flags that describe the current screen, and
		/// starts the intro when the game begins in StartCinematic.
		/// </summary>
		void Start()
		{
			GameAnalytics.SetPlayerId();
			// Mouse-driven builds hide the system cursor and show an in-game cursor sprite
			// instead.
			if (PcBuild())
			{
				GuiCursor = Instantiate(Resources.Load("GUI/Cursor")) as GameObject;
				Cursor.visible = false;
			}

			SoundSource.volume = Save.SoundVolume;
			ProgressStars = 0;
			GamePaused = false;
			Time.timeScale = 1;
			DialogWindowActive = false;
			SelectLevelWindowActive = false;
			SelectUpgradeWindowActive = false;

			// Gives the layout two seconds after launch during which OnUpdate keeps repositioning
			// the fort and touch zone.
			GuiResizing = GuiResizingTimeOnStart;

			SelectedButton = null;
			StopTap();


			Localization.LoadLocalizationKeys();

			Trash = Instantiate(Resources.Load("Trash")) as GameObject;
			EffectsPool = Instantiate(Resources.Load("Effects/Effects_Pool")) as GameObject;
			EffectsParent = Instantiate(Resources.Load("Effects/Effects")) as GameObject;
			TextEffectsPool = Instantiate(Resources.Load("Effects/Text_Effects_Pool")) as GameObject;
			TextEffectsParent = Instantiate(Resources.Load("Effects/Text_Effects")) as GameObject;

			// HideLevelTitle and HideDamageBorders below dereference GuiLevelTitle and
			// GuiDamageBorders, and SetPlayerFortPosition moves GuiTouchZone, so these must be
			// instantiated first.
			GuiTouchZone = Instantiate(Resources.Load("GUI/GUI_Touch_Zone")) as GameObject;
			GuiLevelTitle = Instantiate(Resources.Load("GUI/GUI_Level_Title")) as GameObject;
			GuiNotification = Instantiate(Resources.Load("GUI/GUI_Notification")) as GameObject;
			GuiDamageBorders = Instantiate(Resources.Load("GUI/GUI_Damage_Borders")) as GameObject;

			MonsterClassification.GenerateClassesAndTiersLists();
			Effect.CreateEffectsPool();
			TextEffect.CreateTextEffectsPool();
			HideLevelTitle();
			HideDamageBorders();


			// Only the launch state creates the cinematic; StartTap stops it on a tap once the
			// splash screen is no longer showing.
			if (GameState == GameStates.StartCinematic)
			{
				CinematicOnStart = Instantiate(Resources.Load("Cinematics/Intro_Galletec")) as GameObject;
			}
		}

		/// <summary>
		/// Rebuilds the three objective slots for CurrentLevel: objectives already recorded as done
		/// in saved progress get 1 and the rest stay 0, which keeps earlier completions from paying
		/// out again.
		/// </summary>
		private static void SetObjectivesCompleted()
		{
			ObjectivesCompleted = new int[3];
			if (LevelMap.ObjectiveComplete(CurrentLevel, 1))
			{
				ObjectivesCompleted[0] = 1;
			}
			if (LevelMap.ObjectiveComplete(CurrentLevel, 2))
			{
				ObjectivesCompleted[1] = 1;
			}
			if (LevelMap.ObjectiveComplete(CurrentLevel, 3))
			{
				ObjectivesCompleted[2] = 1;
			}
		}

		/// <summary>
		/// Switches from the menu or start screen into a level. The old menu and game GUIs are torn
		/// down first, then flags, combo, objectives, fort and game GUI are reset before
		/// LevelGeneration builds the level. PlayerFort must already exist, since
		/// SetPlayerFortPosition and FortRepair use it, and ShowStartScreen is where it is
		/// instantiated.
		/// </summary>
		public static void StartNewGame(int levelNumber)
		{
			CurrentLevel = levelNumber;
			Save.LastLevel = CurrentLevel;
			CurrentObjectives = Balance.GetObjectivesByLevelNumber(CurrentLevel);
			CurrentLevelFeatures = Balance.GetLevelFeaturesByLevelNumber(levelNumber);
			ResetObjectiveCounters();
			UnblockAllButtons();
			
			// запускаем музыку только если это не первый раз запускается или это уже не первый раз запущенная механика!!
			if (GameState != GameStates.StartScreen)
			{
				// ShowStartScreen already started the Battle_start music, so a game launched from
				// the start screen keeps playing it instead of restarting it.
				MusicObject.GetComponent<Music>().PlayMusic(Music.MusicType.Battle_start);
			}
			CloseMainMenu();
			// Also clears monsters and effects left over from the menu or start screen background,
			// since those states generate a level too.
			CloseGame();
			ChangeTerrain(Balance.GetTerrainByWorldNumber(LevelMap.WorldNumberByLevelNumber(levelNumber)));
			SelectLevelWindowActive = false;
			SelectUpgradeWindowActive = false;

			_levelCompleteAnimationStarted = false;
			_levelCompleteAnimation = 0;

			_fortDestroyed = false;

			HideTouchZone();

			ResetCombo();

			SetObjectivesCompleted();

			// Read by WaveNumberName for the "wave N of M" text.
			CurrentMaximumWaves = Balance.MaximumWaves(Balance.ActualLevelNumber(CurrentLevel));
			
			GameState = GameStates.Game;
			GamePaused = false;
			Time.timeScale = 1;
			SelectedButton = null;

			Sound.ResetSound();
			SetPlayerFortPosition();
			FortRepair();

			GuiGame = Instantiate(Resources.Load("GUI/GUI_Game")) as GameObject;
			GuiPause = Instantiate(Resources.Load("GUI/GUI_Pause")) as GameObject;
			
			GuiCompleteLevel = Instantiate(Resources.Load("GUI/GUI_Complete_Level")) as GameObject;
			// Level 0 is the tutorial: it begins at the FireballShow step, and OnUpdate runs the
			// tutorial checks only while CurrentLevel is 0.
			if (CurrentLevel == 0)
			{
				Tutorial.SetTutorialStep(Tutorial.TutorialSteps.FireballShow);
			}
			LevelGeneration.GenerateLevel();
			StopTap();
			Player.Reset();

			if (CurrentLevel != 0)
			{
				// "[1]" is the level within its world, CurrentLevel % 6, so level 8 shows 2; "[0]"
				// comes from LevelMap.WorldNumberByLevelNumber.
				string levelTitle = Localization.GetLocalizedText("#level_title_name").Replace("[0]", LevelMap.WorldNumberByLevelNumber(CurrentLevel).ToString()).Replace("[1]", (CurrentLevel%6).ToString());
				ShowLevelTitle(levelTitle, ColorLevelTitleNewLevel);
			}
		}

		/// <summary>
		/// Clears the per-level flags and kill counters that other classes set during play and that
		/// CheckForObjectivesCompletedOrFailed compares against the objective targets.
		/// </summary>
		private static void ResetObjectiveCounters()
		{
			ObjectiveDamageReceived = false;
			ObjectiveUsedNotFireSpell = false;
			ObjectiveSpellMissed = false;
			ObjectiveComboPerformed = false;
			
			ObjectiveFrozenMonstersKilled = 0;
			ObjectiveFireballMonstersKilled = 0;
			ObjectivePyroblastMonstersKilled = 0;
			ObjectiveWindflawMonstersKilled = 0;
			ObjectiveAcidcloudMonstersKilled = 0;
			ObjectiveThunderstormMonstersKilled = 0;
		}
		
		/// <summary>
		/// Leaves the current level: unpauses, restores time scale 1, hides the title and damage
		/// borders, unregisters buttons, destroys the game GUI and empties the object lists.
		/// </summary>
		public static void CloseGame()
		{
			GamePaused = false;
			Time.timeScale = 1;
			SelectedButton = null;
			_levelCompleteAnimationStarted = false;
			_levelCompleteAnimation = 0;

			HideLevelTitle();
			HideDamageBorders();

			StopTap();

			ForgetAllButtons();

			Destroy(GuiGame);
			Destroy(GuiPause);
			Destroy(GuiCompleteLevel);
			
			// The step "i--, i++" leaves i at 0, so every pass handles the first element and the
			// loop ends only when the list is empty; here each monster is destroyed and removed.
			for (int i = 0; i < Monsters.Count; i--, i++)
			{
				Destroy(Monsters[i]);
				Monsters.Remove(Monsters[i]);
			}

			for (int i = 0; i < Spells.Count; i--, i++)
			{
				Destroy(Spells[i]);
				Spells.Remove(Spells[i]);
			}

			// Nothing in this loop removes the element itself, so it terminates only because
			// RemoveEffect takes the effect out of Effects; the text effect loop below depends on
			// RemoveTextEffect the same way.
			for (int i = 0; i < Effects.Count; i--, i++)
			{
				Effects[i].GetComponent<Effect>().RemoveEffect();
			}

			for (int i = 0; i < TextEffects.Count; i--, i++)
			{
				TextEffects[i].GetComponent<TextEffect>().RemoveTextEffect();
			}

			for (int i = 0; i < SpawningMonsters.Count; i--, i++)
			{
				SpawningMonsters.Remove(SpawningMonsters[i]);
			}
		}

		/// <summary>
		/// Builds the title screen: a background level, the fort, the game name and three skeletons
		/// at fixed screen fractions, heavy at (50%, 85%), warrior at (25%, 75%) and runner at
		/// (75%, 95%). Analytics records the start screen step only while just one level is
		/// unlocked.
		/// </summary>
		public static void ShowStartScreen()
		{
			if (Save.UnlockedLevels == 1)
			{
				GameAnalytics.FinishTutorialStep(GameAnalytics.TutorialStepName.StartScreen);
			}
			StopTap();
			GameState = GameStates.StartScreen;
			LevelGeneration.GenerateLevel();
			MusicObject.GetComponent<Music>().PlayMusic(Music.MusicType.Battle_start);
			PlayerFort = Instantiate(Resources.Load("Player_Fort")) as GameObject;
			SetPlayerFortPosition();
			GuiGameName = Instantiate(Resources.Load("GUI/GUI_Game_Name")) as GameObject;
			LevelGeneration.SpawnMonsterImmediately(Monster.TypeOfMonster.Skeleton_heavy, Camera.main.ScreenToWorldPoint(new Vector3(0.5f * Screen.width, Screen.height * 0.85f)));
			LevelGeneration.SpawnMonsterImmediately(Monster.TypeOfMonster.Skeleton_warrior, Camera.main.ScreenToWorldPoint(new Vector3(0.25f * Screen.width, Screen.height * 0.75f)));
			LevelGeneration.SpawnMonsterImmediately(Monster.TypeOfMonster.Skeleton_runner, Camera.main.ScreenToWorldPoint(new Vector3(0.75f * Screen.width, Screen.height * 0.95f)));
		}

		/// <summary>
		/// Places the fort and its touch zone relative to the screen size. On a 1080x1920 screen
		/// the fort sits at pixel (540, 768), the touch zone 5% of the height higher at y 864 with
		/// z -140, and the dispell border at y = 1920 - 1.625 * 1080 = 165.
		/// </summary>
		private static void SetPlayerFortPosition()
		{
			Vector3 position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height * PlayerFortScreenPart, 0));
			PlayerFort.transform.position = new Vector3(position.x, position.y, 0);
			position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height * PlayerFortScreenPart + Screen.height * PlayerFortWallTouchInterval, 0));
			GuiTouchZone.transform.position = new Vector3(position.x, position.y, -140f);
			PlayerFort.transform.FindChild("Dispell_Border").position = Camera.main.ScreenToWorldPoint(new Vector2(0.5f * Screen.width, Screen.height - DispellPositionY * Screen.width));
		}

		void Update()
		{
			OnUpdate();
		}

		/// <summary>
		/// Per-frame work. Common input and tap tracking run in every state, gameplay systems only
		/// in Game, and background monsters in the start screen and menu.
		/// </summary>
		void OnUpdate()
		{
			// Uses unscaled time so play time keeps counting while PauseGame holds Time.timeScale
			// at 0.
			Save.TimePlayedFromLastSave += Time.unscaledDeltaTime;
			// Input runs before TrackTapPosition, so a tap started this frame fills the history
			// before the shift adds the current position.
			ControlCommon();
			TrackTapPosition();
			NotificationAnimation();

			if (GameState == GameStates.Game)
			{
				// Spawning, regeneration, casting, the title slide and the combo timer stop while
				// GamePaused is set, which covers both the pause menu and the results screen.
				if (!GamePaused)
				{
					LevelGeneration.WaitSpawnMonsters();
					Player.Regen();
					Player.CastingSpell();
					LevelTitleAnimation();
					ComboTimeExpires();
				}
				// Depends on timeScale rather than GamePaused, so pooled monsters are still
				// created on the results screen (timeScale stays 1) but not in the pause menu
				// (timeScale 0).
				if (Time.timeScale > 0)
				{
					LevelGeneration.CreateMonstersFromPool();
				}
				// These animations run even while paused, so the damage flash, touch hint and
				// results slide-in can finish.
				DamageBordersAnimation();
				ChangeTouchZone();
				LevelCompleteAnimation();
				if (CurrentLevel == 0)
				{
					Tutorial.TutorialNewStepCheck();
					Tutorial.HighlightingObjective();
				}
			}
			else if (GameState == GameStates.StartScreen || GameState == GameStates.MainMenu)
			{
				// Passing true runs the spawner for the monsters walking behind the start screen
				// and menu.
				LevelGeneration.WaitSpawnMonsters(true);
				LevelGeneration.CreateMonstersFromPool();
			}

			Reviews.WaitToShowRateGameWindow();

			// Counts the resize window down with unscaled time and clamps it at 0 so it never goes
			// negative.
			if (GuiResizing > 0)
			{
				GuiResizing -= Time.unscaledDeltaTime;
				if (GuiResizing < 0)
				{
					GuiResizing = 0;
				}
			}

			// The fort is not moved during the cinematic; afterwards it is moved when the screen
			// size changed since the last frame or while the resize window lasts. The last size is
			// stored every frame, including during the cinematic.
			if (GameState != GameStates.StartCinematic)
			{
				if ((_lastScreenWidth != Screen.width) || (_lastScreenHeight != Screen.height) || (GuiResizing > 0)) // только если изменилось разрешение экрана или не закончилось изменение gui
				{
					SetPlayerFortPosition();
				}
			}
			_lastScreenWidth = Screen.width;
			_lastScreenHeight = Screen.height;

			// Debug capture of one screenshot per frame; the invariant-culture timestamp has ':',
			// '/' and spaces replaced so it can be part of a file name.
			if (DebugSettings.ContinuousScreenshoting)
			{
				Application.CaptureScreenshot("..\\Screenshots\\VideoScreenshot_" + DebugSettings.ContinuousScreenshotingFrameNumber + "_" + DateTime.Now.ToString(CultureInfo.InvariantCulture).Replace(':', '-').Replace('/', '_').Replace(' ', '_') + ".png");
				DebugSettings.ContinuousScreenshotingFrameNumber ++;
			}
		}

		/// <summary>
		/// Drains the combo window with scaled time; when it reaches zero or below the combo count
		/// is cleared. With a 0.25 second window at 60 fps that is about 15 frames.
		/// </summary>
		private static void ComboTimeExpires()
		{
			if (ComboTimeLeft > 0)
			{
				ComboTimeLeft -= Time.deltaTime;
				if (ComboTimeLeft <= 0)
				{
					ResetCombo();
				}
			}
		}

		private static void ResetCombo()
		{
			ComboTimeLeft = 0;
			CurrentCombo = 0;
		}

		private static void ChangeTerrain(Terrain.TerrainType terrainType)
		{
			CurrentTerrain = terrainType;
		}

		/// <summary>
		/// Shifts the 50-entry history by one, dropping the oldest, and stores the current tap at
		/// index 0 converted to world space.
		/// </summary>
		private static void TrackTapPosition()
		{
			Vector2 tapPosition = Camera.main.ScreenToWorldPoint(MainTapPosition());
			for (int i = (TapLastPositionCount - 1); i > 0; i--)
			{
				TapLastPositions[i] = TapLastPositions[i - 1];
			}
			TapLastPositions[0] = tapPosition;
		}

		/// <summary>
		/// Enters or refreshes the main menu. It regenerates the background level, repairs the
		/// fort, optionally clears the game, builds all four tab GUIs and then selects openTab.
		/// Call CloseMainMenu first when the menu is already open, or the old tab objects stay in
		/// the scene.
		/// </summary>
		public static void OpenMainMenu(MainMenuTabs openTab, bool removeMonsters, bool refreshGui)
		{
			// Menu music restarts only when coming from another state or when ResetProgress has
			// set MusicReseted; the flag is cleared once used.
			if (GameState != GameStates.MainMenu || MusicReseted)
			{
				MusicObject.GetComponent<Music>().PlayMusic(Music.MusicType.Main_menu, true);
				MusicReseted = false;
			}
			// Stars are recomputed before GameState becomes MainMenu, and ChangeGold(0, true)
			// further down then shows them, since RefreshMainMenuResources writes the counters
			// only in the MainMenu state.
			ProgressStars = CalculateProgressStars();
			GameState = GameStates.MainMenu;
			
			LevelGeneration.GenerateLevel();

			FortRepair();
			HideTouchZone();
			ScrollingNow = false;
			// Coming from a level, the terrain is reset and CloseGame removes the level's GUI,
			// monsters and effects.
			if (removeMonsters)
			{
				ChangeTerrain(Terrain.TerrainType.Standard);
				CloseGame();
			}
			GuiMainMenu = Instantiate(Resources.Load("GUI/GUI_Main_Menu")) as GameObject;
			// A zero change passes GoldCanBeChanged whenever gold is not negative, so this only
			// refreshes the gold and star counters.
			ChangeGold(0, true);
			// Rebuilds from ResetProgress and CloseLocalesWindow pass refreshGui true and keep the
			// upgrades tab highlight as the prefab sets it.
			if (!refreshGui)
			{
				HighlightUpgradesTab(Upgrades.AtLeastOneUpgradeBuyable());
			}
			// All four tab objects must exist before SelectMainMenuTab, which toggles each of
			// them.
			CreateLevelMap();
			CreateUpgradesTree();
			CreateBank();
			CreateSettings();
			
			SetNewScrolling(GuiLevelMap);
			SelectMainMenuTab(openTab);
		}

		/// <summary>
		/// Shows or hides the glow on the menu's upgrades tab; logs when turning it on.
		/// </summary>
		private static void HighlightUpgradesTab(bool turnOn)
		{
			if (turnOn)
			{
				DebugLogger.Log("New upgrade can be bought! Highlighting upgrades tab...");
			}
			GuiMainMenu.transform.FindChild("Tab_Upgrades_Highlight").gameObject.SetActive(turnOn);
		}

		/// <summary>
		/// Same highlight on the upgrades button of the level results screen, so it needs
		/// GuiCompleteLevel to exist.
		/// </summary>
		public static void HighlightUpgradesButton(bool turnOn)
		{
			if (turnOn)
			{
				DebugLogger.Log("New upgrade can be bought! Highlighting upgrades button...");
			}
			GuiCompleteLevel.transform.FindChild("Buttons/Button_Upgrades_Highlight").gameObject.SetActive(turnOn);
		}

		private static void HighlightLevelsTab(bool turnOn)
		{
			GuiMainMenu.transform.FindChild("Tab_Levels_Highlight").gameObject.SetActive(turnOn);
		}

		/// <summary>
		/// Sums stars over the unlocked level slots, leaving out indices 6, 12, 18 and so on but
		/// keeping 0. With UnlockedLevels 8 it adds slots 0 to 5 and 7.
		/// </summary>
		public static int CalculateProgressStars()
		{
			int progressStars = 0;
			for (int i = 0; i < Save.UnlockedLevels; i++)
			{
				if (i % 6 == 0 && i!= 0) // если перешагнули на новый мир - пропускаем 4ю графу
				{
					continue;
				}
				progressStars += GetStarsCountFromProgress(Save.LevelProgress[i]);
			}
			return progressStars;
		}

		/// <summary>
		/// Counts how many of the three bits of a progress value are set: 5 (binary 101) gives 2
		/// stars and 7 gives 3. Any value outside 0 to 7 returns -1, which lowers the sum in
		/// CalculateProgressStars.
		/// </summary>
		public static int GetStarsCountFromProgress(int progress)
		{
			switch (progress)
			{
				case 0:
					return 0;
				case 1:
					return 1;
				case 2:
					return 1;
				case 3:
					return 2;
				case 4:
					return 1;
				case 5:
					return 2;
				case 6:
					return 2;
				case 7:
					return 3;
			}
			return -1;
		}

		/// <summary>
		/// The lowest scroll y is -2.02 plus the height-to-width ratio: a 1080x1920 screen gives
		/// -2.02 + 1.778 = -0.242, and any ratio above 2.02 is clamped to 0 so the tree never
		/// scrolls above its start.
		/// </summary>
		private static void CreateUpgradesTree()
		{
			GuiUpgrades = Instantiate(Resources.Load("GUI/Upgrades/GUI_Upgrades")) as GameObject;
			float yPos = -2.02f + Screen.height / (float)Screen.width;
			if (yPos > 0) // если экран слишком широкий - у дерева могут остаться свободные места снизу, не даем проваливаться пол экран (минимальное движение на равный винтерфейс должно быть)
			{
				yPos = 0;
			}
			GuiUpgrades.GetComponent<GuiScroll>().ScrollingMinPosition.y = yPos;
		}

		private static void CreateBank()
		{
			Bank.GenerateBank();
		}

		private static void CreateLevelMap()
		{
			LevelMap.CreateLevelMap();
		}

		private static void CreateSettings()
		{
			GuiSettings = Instantiate(Resources.Load("GUI/Settings/GUI_Settings")) as GameObject;
			// Save.Locale is cast to the enum so its member name can build the localization key
			// for the language label.
			Localization.Languages language = (Localization.Languages)Save.Locale;
			GuiSettings.transform.Find("Button_Language/Text").GetComponent<TextMesh>().text = Localization.GetLocalizedText("#settings_language_english_prefix").Replace("[0]", Localization.GetLocalizedText("#settings_language_name_" + language.ToString()));
			GuiSettings.transform.FindChild("Button_Sound/Button_Sound_Off_Pic").gameObject.SetActive(Save.SoundVolume == 0);
			GuiSettings.transform.FindChild("Button_Music/Button_Music_Off_Pic").gameObject.SetActive(Save.MusicVolume == 0);
		}

		/// <summary>
		/// Unregisters buttons first, keeping those marked DontForgetButton, so GuiButtons does not
		/// hold objects that are about to be destroyed; then destroys every menu window, whether or
		/// not it was open.
		/// </summary>
		public static void CloseMainMenu()
		{
			ForgetAllButtons();
			Destroy(GuiMainMenu);
			Destroy(GuiLevelMap);
			Destroy(GuiLevelSelect);
			Destroy(GuiUpgrades);
			Destroy(GuiUpgradeWindow);
			Destroy(GuiBank);
			Destroy(GuiSettings);
			Destroy(GuiAbout);
			Destroy(GuiRateGameWindow);
		}

		public static void SetNewScrolling(GameObject newScrollingObject)
		{
			ScrollingObject = newScrollingObject;
		}

		/// <summary>
		/// Switches the visible tab. It cancels any tap and scroll inertia, updates the selected
		/// look of each tab button, shows only the chosen tab's panel and sets which panel responds
		/// to scrolling.
		/// </summary>
		public static void SelectMainMenuTab(MainMenuTabs newMenuTab)
		{
			Bank.SetBankHighlighting(false);
			StopTap();
			
			if (ScrollingObject != null)
			{
				ScrollingObject.GetComponent<GuiScroll>().StopScrolling();
			}
			MainMenuTab = newMenuTab;
			
			String tabName = "Tab_";
			// Child names are built from enum names, such as "Tab_Upgrades", so the menu prefab's
			// children must match the MainMenuTabs members.
			for (int i = 0; i < CountEnum<MainMenuTabs>(); i++)
			{
				if (MainMenuTab == (MainMenuTabs)i)
				{
					ChangeSelectedTab(tabName + ((MainMenuTabs)i), true);
				}
				else
				{
					ChangeSelectedTab(tabName + ((MainMenuTabs)i), false);
				}
			}

			if (newMenuTab == MainMenuTabs.Levels)
			{
				SetNewScrolling(GuiLevelMap);
				GuiLevelMap.SetActive(true);
				HighlightLevelsTab(false);
			}
			else
			{
				GuiLevelMap.SetActive(false);
			}

			if (newMenuTab == MainMenuTabs.Upgrades)
			{
				SetNewScrolling(GuiUpgrades);
				GuiUpgrades.SetActive(true);
				// The upgrade cells are recoloured each time the tab opens, so affordability
				// reflects the current gold.
				RefreshUpgradesTree();
				HighlightUpgradesTab(false);
			}
			else
			{
				GuiUpgrades.SetActive(false);
			}

			if (newMenuTab == MainMenuTabs.Bank)
			{
				SetNewScrolling(GuiBank);
				GuiBank.SetActive(true);
			}
			else
			{
				GuiBank.SetActive(false);
			}

			// Settings sets no scrolling object; ScrollingObject keeps the previous panel, which
			// is now inactive, so the activeSelf checks in ControlCommon and StartTap prevent any
			// scrolling.
			if (newMenuTab == MainMenuTabs.Settings)
			{
				GuiSettings.SetActive(true);
			}
			else
			{	
				GuiSettings.SetActive(false);
			}
		}

		/// <summary>
		/// Matches each locale button by its object name against the Languages member names and
		/// marks only the one equal to Save.Locale as selected.
		/// </summary>
		private static void RefreshLocalesButtons()
		{
			foreach (Transform button in GuiLocalesWindow.transform.FindChild("Locales"))
			{
				for (int i = 0; i < CountEnum<Localization.Languages>(); i++)
				{
					if (button.name == ((Localization.Languages) i).ToString())
					{
						bool selected = (i == Save.Locale);
						button.FindChild("Button").GetComponent<GuiSprite>().SelectTab(selected);
						button.FindChild("Borders").GetComponent<GuiSprite>().SelectTab(selected);
					}
				}
			}
		}

		/// <summary>
		/// Casts each index from 0 to the member count minus one, so every upgrade is covered only
		/// while UpgradeType values run contiguously from zero; the None member is skipped inside
		/// RefreshUpgradeCell.
		/// </summary>
		public static void RefreshUpgradesTree()
		{
			for (int i = 0; i < CountEnum<Upgrades.UpgradeType>(); i++)
			{
				RefreshUpgradeCell((Upgrades.UpgradeType)i);
			}
		}

		/// <summary>
		/// Recolours one upgrade cell. A cell is unlocked when it has no required upgrade or the
		/// required one has at least one level. Unlocked cells get light colours and a buyable
		/// overlay: none at max level, pulsing green when affordable, steady red otherwise. Locked
		/// cells are dark with no overlay.
		/// </summary>
		private static void RefreshUpgradeCell(Upgrades.UpgradeType upgradeType)
		{
			if (upgradeType == Upgrades.UpgradeType.None)
			{
				return;
			}

			Transform button = GuiUpgrades.transform.FindChild("Upgrades").FindChild(upgradeType.ToString());
			bool unlocked = false;

			// The requirement is read from the Button child's GuiSprite, which the prefab
			// configures per cell.
			Upgrades.UpgradeType neededUpgradeType = button.FindChild("Button").GetComponent<GuiSprite>().UpgradeRequired;

			if (neededUpgradeType == Upgrades.UpgradeType.None)
			{
				unlocked = true;
			}
			else if (Save.UpgradeProgress[(int)neededUpgradeType] > 0)
			{
				unlocked = true;
			}
			button.FindChild("Button").GetComponent<tk2dTiledSprite>().color = ColorUpgradeButtonUnfocused; // перекрашиваем вручную в цвет, противоположный текущему состоянию, иначе он может попасть в множество при меньшем цвете

			// Each of the three parts is registered as a SelectUpgrade button only when it has no
			// action yet, so refreshing again does not register it twice.
			if (button.FindChild("Button").gameObject.GetComponent<GuiSprite>().ButtonAction == GuiSprite.ButtonActions.None)
			{
				button.FindChild("Button").gameObject.GetComponent<GuiSprite>().RememberAsButton(GuiSprite.ButtonActions.SelectUpgrade);
			}
			button.FindChild("Pic").GetComponent<tk2dSprite>().color = ColorUpgradeButtonUnfocused; // перекрашиваем вручную в цвет, противоположный текущему состоянию, иначе он может попасть в множество при меньшем цвете
			if (button.FindChild("Pic").gameObject.GetComponent<GuiSprite>().ButtonAction == GuiSprite.ButtonActions.None)
			{
				button.FindChild("Pic").gameObject.GetComponent<GuiSprite>().RememberAsButton(GuiSprite.ButtonActions.SelectUpgrade);
			}
			button.FindChild("Border").GetComponent<tk2dSlicedSprite>().color = ColorUpgradeButtonUnfocused; // перекрашиваем вручную в цвет, противоположный текущему состоянию, иначе он может попасть в множество при меньшем цвете
			if (button.FindChild("Border").gameObject.GetComponent<GuiSprite>().ButtonAction == GuiSprite.ButtonActions.None)
			{
				button.FindChild("Border").gameObject.GetComponent<GuiSprite>().RememberAsButton(GuiSprite.ButtonActions.SelectUpgrade);
			}

			if (unlocked)
			{
				button.FindChild("Button").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeButtonUnlockedUnfocused;
				button.FindChild("Pic").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeButtonUnlockedUnfocused;
				button.FindChild("Border").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeButtonUnlockedFocused;

				button.FindChild("Button").GetComponent<GuiSprite>().ButtonColorFocused = ColorUpgradeButtonUnlockedFocused;
				button.FindChild("Pic").GetComponent<GuiSprite>().ButtonColorFocused = ColorUpgradeButtonUnlockedFocused;
				button.FindChild("Border").GetComponent<GuiSprite>().ButtonColorFocused = ColorUpgradeButtonUnlockedFocused;

				if (Upgrades.MaxUpgraded(button.FindChild("Buyable").GetComponent<GuiSprite>().Upgrade))
				{
					button.FindChild("Text").GetComponent<TextMesh>().color = ColorUpgradeProgressTextMaxYes;
					button.FindChild("Buyable").GetComponent<GuiSprite>().HightlightedMinColor = ColorUpgradeBuyableMax;
					button.FindChild("Buyable").GetComponent<GuiSprite>().HightlightedMaxColor = ColorUpgradeBuyableMax;
				}
				else
				{
					button.FindChild("Text").GetComponent<TextMesh>().color = ColorUpgradeProgressTextMaxNo;

					if (Upgrades.Buyable(button.FindChild("Buyable").GetComponent<GuiSprite>().Upgrade))
					{
						button.FindChild("Buyable").GetComponent<GuiSprite>().HightlightedMinColor = ColorUpgradeBuyableYes1;
						button.FindChild("Buyable").GetComponent<GuiSprite>().HightlightedMaxColor = ColorUpgradeBuyableYes2;
					}
					else
					{
						button.FindChild("Buyable").GetComponent<GuiSprite>().HightlightedMinColor = ColorUpgradeBuyableNo;
						button.FindChild("Buyable").GetComponent<GuiSprite>().HightlightedMaxColor = ColorUpgradeBuyableNo;
					}
				}
			}
			else
			{
				button.FindChild("Button").GetComponent<tk2dTiledSprite>().color = ColorUpgradeButtonLockedUnfocused;
				button.FindChild("Pic").GetComponent<tk2dSprite>().color = ColorUpgradeButtonLockedUnfocused;
				button.FindChild("Border").GetComponent<tk2dSlicedSprite>().color = ColorUpgradeButtonLockedUnfocused;
				button.FindChild("Button").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeButtonLockedUnfocused;
				button.FindChild("Pic").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeButtonLockedUnfocused;
				button.FindChild("Border").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeButtonLockedFocused;

				button.FindChild("Button").GetComponent<GuiSprite>().ButtonColorFocused = ColorUpgradeButtonLockedFocused;
				button.FindChild("Pic").GetComponent<GuiSprite>().ButtonColorFocused = ColorUpgradeButtonLockedFocused;
				button.FindChild("Border").GetComponent<GuiSprite>().ButtonColorFocused = ColorUpgradeButtonLockedFocused;
				button.FindChild("Text").GetComponent<TextMesh>().color = ColorUpgradeProgressTextLocked;
				button.FindChild("Buyable").GetComponent<GuiSprite>().HightlightedMinColor = ColorUpgradeBuyableLocked;
				button.FindChild("Buyable").GetComponent<GuiSprite>().HightlightedMaxColor = ColorUpgradeBuyableLocked;
			}

			// The progress text is refreshed for every cell, locked or not.
			button.FindChild("Text").GetComponent<TextMesh>().text = Upgrades.IconText(button.FindChild("Text").GetComponent<GuiSprite>().Upgrade);
		}

		/// <summary>
		/// Each tab consists of three objects named prefix, prefix_Pic and prefix_Borders, all
		/// given the same selected state.
		/// </summary>
		private static void ChangeSelectedTab(string namePrefix, bool selected)
		{
			StopTap();
			GuiMainMenu.transform.FindChild(namePrefix).GetComponent<GuiSprite>().SelectTab(selected);
			GuiMainMenu.transform.FindChild(namePrefix + "_Pic").GetComponent<GuiSprite>().SelectTab(selected);
			GuiMainMenu.transform.FindChild(namePrefix + "_Borders").GetComponent<GuiSprite>().SelectTab(selected);
		}

		/// <summary>
		/// Wipes all PlayerPrefs, including the "first_game" key Awake checks, writes default
		/// progress and rebuilds the menu on the current tab.
		/// </summary>
		public static void ResetProgress()
		{
			// With music muted, MusicReseted makes OpenMainMenu replay the menu music even though
			// the state is already MainMenu.
			if (Save.MusicVolume == 0)
			{
				MusicReseted = true;
			}

			// сбрасываем настройки и обнуляем сохранения
			PlayerPrefs.DeleteAll();
			Save.SetDefaultProgress();
			Save.WriteOnDisk();
			CloseMainMenu();
			OpenMainMenu(MainMenuTab, false, true);
		}
		
		/// <summary>
		/// Returns from a level to the menu, removing the level's objects, and then adds
		/// incrementLevel to CurrentLevel; the Escape handler passes 1 after a finished level.
		/// </summary>
		public static void QuitLevel(int incrementLevel, MainMenuTabs openTab = MainMenuTabs.Levels)
		{
			// After the first tutorial run (level 0 just beaten, two levels unlocked) with no
			// Magic_damage bought yet, the menu opens on the Upgrades tab instead of openTab.
			if (CurrentLevel == 0 && Save.UnlockedLevels == 2 && Save.UpgradeProgress[(int)Upgrades.UpgradeType.Magic_damage] == 0) // если вышли из первого уровня, который был первым, но не купили первое улучшение, то открываем магазин
			{
				OpenMainMenu(MainMenuTabs.Upgrades, true, false);
			}
			else // иначе - просто заходим в меню
			{
				OpenMainMenu(openTab, true, false);
			}
			CurrentLevel += incrementLevel;
			
		}

		/// <summary>
		/// Input handled the same way in every state: Escape, editor cheats, button focus, drag
		/// scrolling and tap start and end for mouse or touch.
		/// </summary>
		private static void ControlCommon()  // управление, одинаковое для всех игровых состояний
		{
			// Escape closes the topmost thing in a fixed order: dialog, rate window, about, level
			// select, upgrade window, and only then acts on the state itself; it does nothing in
			// the cinematic or on the start screen and quits from the menu.
			if (Input.GetKeyDown(KeyCode.Escape)) // кнопка назад на телефонах или "эскейп" на пк
			{
				if (DialogWindowActive)
				{
					CancelDialog();
				}
				else if (GuiRateGameWindow != null)
				{
					Reviews.CloseRateGameWindow();
				}
				else if (GuiAbout != null)
				{
					CloseAbout();
				}
				else if (SelectLevelWindowActive)
				{
					CancelLevelSelect();
				}
				else if (SelectUpgradeWindowActive)
				{
					CancelUpgradeSelect();
				}

				else if (GameState == GameStates.StartCinematic)
				{
				}
				else if (GameState == GameStates.StartScreen)
				{
				}
				else if (GameState == GameStates.MainMenu)
				{
					Application.Quit();
				}

				else if (GameState == GameStates.Game)
				{
					// In a level, Escape toggles the pause menu while the level runs, but only
					// pauses when the pause button is visible, which it is not during the results
					// screen. Once the level is over it quits to the menu and advances
					// CurrentLevel by one.
					if (!LevelCompleted())
					{
						if (!GamePaused)
						{
							if (GuiGame.transform.FindChild("Button_Pause").gameObject.activeSelf)
							{
								PauseGame();
							}
						}
						else
						{
							ContinueGame();
						}
					}
					else
					{
						QuitLevel(1);
					}
				}
			}
			


			// Editor-only debug keys for gold, upgrades, levels, progress, help, console, ads and
			// screenshots.
			if (InEditor())
			{
				if (Input.GetKeyDown(KeyCode.G))
				{
					DebugSettings.DebugCheatAddGold();
				}
				if (Input.GetKeyDown(KeyCode.D))
				{
					DebugSettings.DebugCheatDecreaseGold();
				}
				if (Input.GetKeyDown(KeyCode.U))
				{
					DebugSettings.DebugCheatResetUpgrades();
				}
				if (Input.GetKeyDown(KeyCode.F))
				{
					DebugSettings.DebugCheatFullUpgrades();
				}
				if (Input.GetKeyDown(KeyCode.W))
				{
					DebugSettings.DebugCheatUnlockLevels();
				}
				if (Input.GetKeyDown(KeyCode.L))
				{
					DebugSettings.DebugCheatUnlockLevelsLarge();
				}
				if (Input.GetKeyDown(KeyCode.R))
				{
					DebugSettings.DebugCheatResetProgress();
				}
				if (Input.GetKeyDown(KeyCode.H))
				{
					DebugSettings.DebugCheatShowHelp();
				}
				if (Input.GetKeyDown(KeyCode.C))
				{
					DebugSettings.DebugCheatShowConsole();
				}
				if (Input.GetKeyDown(KeyCode.A))
				{
					DebugSettings.DebugCheatShowAd();
				}
				if (Input.GetKeyDown(KeyCode.P))
				{
					Application.CaptureScreenshot("..\\Screenshots\\Screenshot__" + DateTime.Now.ToString(CultureInfo.InvariantCulture).Replace(':', '-').Replace('/', '_').Replace(' ', '_') + "__" + Time.time + ".png");
					DebugLogger.Log("Screenshot captured");
				}
				if (Input.GetKeyDown(KeyCode.V))
				{
					DebugSettings.ContinuousScreenshoting = !DebugSettings.ContinuousScreenshoting;
					if (DebugSettings.ContinuousScreenshoting)
					{
						DebugLogger.Log("Continuous screenshoting started!");
					}
					else
					{
						DebugLogger.Log("Continuous screenshoting stopped!");
					}
				}
				
			}

			// While ControlsLocked is set nothing below runs: no focus checks, no scrolling and no
			// tap start or stop.
			if (!ControlsLocked)
			{
				CheckForButtonsFocused();

				// Drag scrolling moves the panel opposite to the finger, in fractions of the
				// screen width: on a 1080-pixel-wide screen, moving the finger 108 pixels right
				// lowers the scroll x by 0.1.
				if (ScrollingNow && ScrollingObject != null && ScrollingObject.activeSelf && !ScrollingLocked)
				{
					Vector2 lastPosition = MainTapPosition();
					float positionMultiplyer = 1f / Screen.width;
					if (ScrollingObject != null)
					{
						ScrollingObject.GetComponent<GuiScroll>().SetScrollPosition(ScrollingStartPosition.x - (lastPosition.x - ScrollingStartTapPosition.x) * positionMultiplyer,
							ScrollingStartPosition.y - (lastPosition.y - ScrollingStartTapPosition.y) * positionMultiplyer);
					}
					// Uses the position from three frames ago so StopTap can measure release speed
					// over a few frames.
					ScrollingLastTapPosition = Camera.main.WorldToScreenPoint(TapLastPositions[3]);
					// Once the drag exceeds 4% of the screen width, 43.2 pixels at 1080 wide,
					// ButtonsScrollLocked stops the release from pressing a button.
					if (!ButtonsScrollLocked && (Vector2.Distance(ScrollingLastTapPosition, ScrollingStartTapPosition) >= Screen.width * 0.04f))
					{
						ButtonsScrollLocked = true;
					}
				}

				// Mouse builds start and stop taps with the left button, and the wheel adds
				// vertical scroll speed of a third of its axis value.
				if (PcBuild())
				{
					if (Input.GetMouseButtonDown(0))
						StartTap();
					if (Input.GetMouseButtonUp(0))
						StopTap();

					if (ScrollingObject != null && ScrollingObject.activeSelf && !ScrollingLocked)
					{
						float scrollShift = Input.GetAxis("Mouse ScrollWheel");
						if (scrollShift != 0)
						{
							ScrollingObject.GetComponent<GuiScroll>().SetScrollSpeed(0, scrollShift * 0.33f);
						}
					}
				}

				// On touch builds, the first finger to touch while no tap is active becomes the
				// main tap, and only that finger's end or cancel stops it; other fingers are
				// ignored.
				if (MobileBuild())
				{
					if (Input.touchCount > 0)
					{
						for (int i = 0; i < Input.touches.Length; i++)
						{
							if (Input.touches[i].phase == TouchPhase.Began)
							{
								if (!TapPressed)
								{
									TapFingerId = Input.touches[i].fingerId;
									StartTap();
								}
							}
							else if (Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled)
							{
								if (TapFingerId == Input.touches[i].fingerId)
								{
									StopTap();
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Begins a tap: records the position, may start a drag on the active scroll panel, checks
		/// buttons, and then acts by state (cast or wrong-zone hint in a level, leave the start
		/// screen, skip the cinematic).
		/// </summary>
		private static void StartTap()
		{
			TapPressed = true;

			bool tapWasInButton = false;

			Vector2 tapPosition = Camera.main.ScreenToWorldPoint(MainTapPosition());
			// Refills the whole history with the new position so speed estimates do not mix in the
			// previous tap.
			for (int i = 0; i < TapLastPositionCount; i ++)
			{
				TapLastPositions[i] = tapPosition;
			}

			//  прокручивание уровней нажатием на любую часть карты 
			if (ScrollingNow == false)
			{
				if (ScrollingObject != null)
				{
					if (ScrollingObject.activeSelf)
					{
						// Any remaining fling speed is stopped as soon as the panel is touched.
						ScrollingObject.GetComponent<GuiScroll>().StopScrolling(); // остановка, если еще была скорость прокрутки
						
						GuiScroll scrollingObject = ScrollingObject.GetComponent<GuiScroll>();
						// A drag starts only inside the panel's clickable rectangle, whose centre
						// and size on each axis are a fraction of the width plus a fraction of the
						// height. For example, an X centre of 0.5 width and X size of 1 width on a
						// 1080-wide screen accepts x from 0 to 1080.
						if (MainTapPosition().x >= Screen.width * scrollingObject.ClickableAreaXByWidth + Screen.height * scrollingObject.ClickableAreaXByHeight - Screen.width * scrollingObject.ClickableAreaXSizeByWidth * 0.5f - Screen.height * scrollingObject.ClickableAreaXSizeByHeight * 0.5f)
						{
							if (MainTapPosition().y >= Screen.width * scrollingObject.ClickableAreaYByWidth + Screen.height * scrollingObject.ClickableAreaYByHeight - Screen.width * scrollingObject.ClickableAreaYSizeByWidth * 0.5f - Screen.height * scrollingObject.ClickableAreaYSizeByHeight * 0.5f)
							{
								if (MainTapPosition().x <= Screen.width * scrollingObject.ClickableAreaXByWidth + Screen.height * scrollingObject.ClickableAreaXByHeight + Screen.width * scrollingObject.ClickableAreaXSizeByWidth * 0.5f + Screen.height * scrollingObject.ClickableAreaXSizeByHeight * 0.5f)
								{
									if (MainTapPosition().y <= Screen.width * scrollingObject.ClickableAreaYByWidth + Screen.height * scrollingObject.ClickableAreaYByHeight + Screen.width * scrollingObject.ClickableAreaYSizeByWidth * 0.5f + Screen.height * scrollingObject.ClickableAreaYSizeByHeight * 0.5f)
									{
										ScrollingStartTapPosition = MainTapPosition();
										ScrollingLastTapPosition = ScrollingStartTapPosition;
										ScrollingStartPosition = scrollingObject.ScrollingPosition;
										ScrollingNow = true;
										ButtonsScrollLocked = false;
									}
								}
							}
						}
					}
				}
			}

			// Runs after the drag setup, when ButtonsScrollLocked has just been cleared, so a
			// press on a button inside a scroll panel is still seen.
			tapWasInButton = CheckForButtonsPressed(false);

			if (GameState == GameStates.Game)
			{
				if (!tapWasInButton)
				{
					// In a running level, a tap that missed every button casts a fireball inside
					// the fort zone; outside it shows a wrong-zone effect and the touch-zone hint,
					// which does not restart a hint already showing.
					if (!GamePaused)
					{
						if (TapInFortZone(true))
						{
							Player.StartCastingSpell(Spell.TypesOfSpell.Fireball, false);
						}
						else
						{
							Effect.AddEffect(Camera.main.ScreenToWorldPoint(MainTapPosition()), Vector3.one, Effect.TypeOfEffect.Wrong_zone, false, new Vector2(0, 0), -141f, -141f, 1);
							ShowTouchZone(false);
						}
					}
				}
			}
			else if (GameState == GameStates.StartScreen)
			{
				// A tap on the start screen hides the game name and goes to the menu, or straight
				// into the tutorial level when only one level is unlocked.
				GuiGameName.SetActive(false);
				if (Save.UnlockedLevels > 1)
				{
					OpenMainMenu(MainMenuTabs.Levels, false, false);
				}
				else
				{
					StartNewGame(0);
				}
				
			}
			else if (GameState == GameStates.StartCinematic)
			{
				// Skips the intro cinematic, except while the engine splash screen is still up.
				if (!ShowingSplashScreen())
				{
					CinematicOnStart.GetComponent<CinematicIntro>().StopCinematic();
				}
			}
			CursorScript.ChangeCursorIcon(true);
		}

		/// <summary>
		/// Ends a tap. Other methods call it to cancel any tap in progress. The release logic runs
		/// only when a tap was active, but the scroll flags are cleared every time.
		/// </summary>
		public static void StopTap()
		{
			if (TapPressed)
			{
				TapPressed = false;

				if (GameState == GameStates.Game)
				{
					if (!GamePaused)
					{
						// Releasing the tap throws a spell that is being cast.
						if (Player.SpellIsBeingCasted)
						{
							Player.TryThrowSpell();
						}
					}
				}

				bool scrollingNow = false;
				// Fling speed is the distance between the position three frames back and the
				// release point. For example, a 40-pixel difference exceeds 15, so the release
				// counts as a scroll and presses no button; the speed is then quartered and scaled
				// by the panel's release acceleration divided by the screen width.
				if (ScrollingObject != null && ScrollingNow && !ScrollingLocked)
				{
					Vector2 lastPosition = MainTapPosition();
					Vector2 scrollSpeed = ScrollingLastTapPosition - lastPosition;
					if (scrollSpeed.magnitude > 15)
					{
						scrollingNow = true;
					}
					scrollSpeed /= 4f;
					Vector2 multiplyer = new Vector2(ScrollingObject.GetComponent<GuiScroll>().ScrollingTapReleaseAcceleration.x / Screen.width, ScrollingObject.GetComponent<GuiScroll>().ScrollingTapReleaseAcceleration.y / Screen.width);
					scrollSpeed = new Vector2(scrollSpeed.x * multiplyer.x, scrollSpeed.y * multiplyer.y);
					ScrollingObject.GetComponent<GuiScroll>().SetScrollSpeed(scrollSpeed.x, scrollSpeed.y);
				}

				if (!scrollingNow)
				{
					// Mouse builds check a release press on every button; touch builds press only
					// the button remembered in SelectedButton, and not when the drag went past the
					// scroll threshold.
					if (PcBuild())
					{
						CheckForButtonsPressed(true);
					}

					if (MobileBuild())
					{
						if (SelectedButton != null)
						{
							if (!ButtonsScrollLocked)
							{
								SelectedButton.GetComponent<GuiSprite>().CheckForPressedMobile();
							}
							SelectedButton = null;
						}
					}
				}
			}
			ScrollingNow = false;
			ButtonsScrollLocked = false;
			DebugLogger.ReleaseCap();
			CursorScript.ChangeCursorIcon(false);
		}

		/// <summary>
		/// Updates every button's focus state; a destroyed entry is removed and i is stepped back
		/// so the element that moved into its place is not skipped.
		/// </summary>
		private static bool CheckForButtonsFocused()
		{
			bool focusExists = false;
			for (int i = 0; i < GuiButtons.Count; i++)
			{
				if (GuiButtons[i] != null)
				{
					focusExists = GuiButtons[i].GetComponent<GuiSprite>().CheckForFocused();
				}
				else
				{
					GuiButtons.Remove(GuiButtons[i]);
					i--;
				}
			}
			return focusExists;
		}

		/// <summary>
		/// Checks buttons in list order and stops at the first that reports a press. The condition
		/// is equivalent to "not scrolling, or scrolling but not yet past the button threshold".
		/// </summary>
		private static bool CheckForButtonsPressed(bool onRelease)
		{
			bool buttonPressed = false;
			if (!ScrollingNow || (ScrollingNow && !ButtonsScrollLocked)) // если прокручивание еще не дошло до границы, то проверяем на нажатия на кнопки, если дошло - игнорим
			{
				for (int i = 0; i < GuiButtons.Count; i++)
				{
					if (GuiButtons[i].GetComponent<GuiSprite>().CheckForPressed(onRelease))
					{
						buttonPressed = true;
						break;
					}
				}
			}

			return buttonPressed;
		}

		/// <summary>
		/// Opens the pause menu: time scale 0, pause button hidden, sound and music icons synced,
		/// objectives and level features filled in, unused objective rows hidden, spell panel
		/// disabled, and progress saved.
		/// </summary>
		public static void PauseGame()
		{
			StopTap();
			GamePaused = true;
			Time.timeScale = 0;
			GuiGame.transform.FindChild("Button_Pause").gameObject.SetActive(false);
			GuiPause.transform.FindChild("Button_Sound/Button_Sound_Off_Pic").gameObject.SetActive(Save.SoundVolume == 0);
			GuiPause.transform.FindChild("Button_Music/Button_Music_Off_Pic").gameObject.SetActive(Save.MusicVolume == 0);

			for (int i = 0; i < Balance.GetObjectivesByLevelNumber(CurrentLevel).Length; i++)
			{				
				// Objective text is wrapped at 22 characters per line; each objective pays the
				// same per-level reward.
				GuiPause.transform.FindChild("Objectives").FindChild((i + 1).ToString()).FindChild("Objective/Text").GetComponent<TextMesh>().text = Localization.AddLineBreaks(ObjectiveName(Balance.ActualLevelNumber(CurrentLevel), Balance.GetObjectivesByLevelNumber(CurrentLevel)[i]), 22);

				GuiPause.transform.FindChild("Objectives").FindChild((i + 1).ToString()).FindChild("Reward/Count").GetComponent<TextMesh>().text = Localization.GetSeparatedNumber(Balance.GetObjectiveRewardByLevelNumber(CurrentLevel));
				// Failed objectives show a cross, earlier completions a dimmed check, and
				// objectives done in this play a full check; each of these hides the reward.
				if (ObjectivesCompleted[i] == -1) // провалено
				{
					GuiPause.transform.FindChild("Objectives").FindChild((i + 1).ToString()).FindChild("Reward").gameObject.SetActive(false);
					GuiPause.transform.FindChild("Objectives").FindChild((i + 1).ToString()).FindChild("Objective/Failed").gameObject.SetActive(true);
				}
				else if (ObjectivesCompleted[i] == 1) // уже пройденная цель
				{
					GuiPause.transform.FindChild("Objectives").FindChild((i + 1).ToString()).FindChild("Reward").gameObject.SetActive(false);
					GuiPause.transform.FindChild("Objectives").FindChild((i + 1).ToString()).FindChild("Objective/Check").gameObject.SetActive(true);
					GuiPause.transform.FindChild("Objectives").FindChild((i + 1).ToString()).FindChild("Objective/Check").GetComponent<tk2dSprite>().color = ColorCheckObjectiveCompletedBefore;
					GuiPause.transform.FindChild("Objectives").FindChild((i + 1).ToString()).FindChild("Objective/Text").GetComponent<TextMesh>().color = ColorTextObjectiveCompletedBefore;
				}
				else if (ObjectivesCompleted[i] == 2) // выполнено сейчас
				{
					GuiPause.transform.FindChild("Objectives").FindChild((i + 1).ToString()).FindChild("Reward").gameObject.SetActive(false);
					GuiPause.transform.FindChild("Objectives").FindChild((i + 1).ToString()).FindChild("Objective/Check").gameObject.SetActive(true);
				}
			}

			ShowLevelFeatures(GuiPause.transform.FindChild("Features"), CurrentLevel);
			
			GuiPause.transform.FindChild("Text_Pause").GetComponent<TextMesh>().text = WaveNumberName();

			// Hides the rows for objective slots the level does not have, so the tutorial shows
			// only its first row.
			for (int i = Balance.GetObjectivesByLevelNumber(CurrentLevel).Length; i < 3; i++)
			{
				GuiPause.transform.FindChild("Objectives").FindChild((i + 1).ToString()).gameObject.SetActive(false);
			}

			
			SetSpellPanelActivity(false);
			GuiPause.SetActive(true);
			// Progress is written to disk on every pause, including pauses triggered when the
			// application loses focus.
			Save.WriteOnDisk();
		}

		public static void ContinueGame()
		{
			StopTap();
			GamePaused = false;
			Time.timeScale = 1;
			GuiGame.transform.FindChild("Button_Pause").gameObject.SetActive(true);
			GuiPause.SetActive(false);
			SetSpellPanelActivity(true);

		}

		/// <summary>
		/// Setting the collider offset to 100 moves the spell panel's collider away from its normal
		/// place at 0 while paused or on the results screen.
		/// </summary>
		public static void SetSpellPanelActivity(bool activate)
		{
			if (activate)
			{
				GuiGame.transform.FindChild("Spell_Panel").GetComponent<GuiSpriteParent>().ColliderYByWidth = 0;
			}
			else
			{
				GuiGame.transform.FindChild("Spell_Panel").GetComponent<GuiSpriteParent>().ColliderYByWidth = 100;
			}
		}

		/// <summary>
		/// Opens the upgrade detail window and stores the upgrade in CurrentUpgrade for BuyUpgrade.
		/// When a required upgrade is not owned, all three parts of the buy button are blocked and
		/// greyed and the requirement is shown, wrapped at 33 characters.
		/// </summary>
		public static void ShowUpgradeWindow(Upgrades.UpgradeType upgradeType, Upgrades.UpgradeType neededUpgradeType)
		{
			CurrentUpgrade = upgradeType;
			StopTap();
			SelectUpgradeWindowActive = true;
			BlockAllButtons();
			
			GuiUpgradeWindow = Instantiate(Resources.Load("GUI/Upgrades/GUI_Upgrade_Window")) as GameObject;

			if (neededUpgradeType != Upgrades.UpgradeType.None)
			{
				if (Save.UpgradeProgress[(int)neededUpgradeType] <= 0)
				{
					GuiUpgradeWindow.transform.FindChild("Button_Yes").GetComponent<GuiSprite>().ButtonBlocked = true;
					GuiUpgradeWindow.transform.FindChild("Button_Yes").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeBuyButtonLocked;
					GuiUpgradeWindow.transform.FindChild("Button_Yes").GetComponent<tk2dTiledSprite>().color = ColorUpgradeBuyButtonLocked;
					GuiUpgradeWindow.transform.FindChild("Button_Yes_Borders").GetComponent<GuiSprite>().ButtonBlocked = true;
					GuiUpgradeWindow.transform.FindChild("Button_Yes_Borders").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeBuyButtonLocked;
					GuiUpgradeWindow.transform.FindChild("Button_Yes_Borders").GetComponent<tk2dSlicedSprite>().color = ColorUpgradeBuyButtonLocked;
					GuiUpgradeWindow.transform.FindChild("Button_Yes_Pic").GetComponent<GuiSprite>().ButtonBlocked = true;
					GuiUpgradeWindow.transform.FindChild("Button_Yes_Pic").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeBuyButtonLocked;
					GuiUpgradeWindow.transform.FindChild("Button_Yes_Pic").GetComponent<tk2dSprite>().color = ColorUpgradeBuyButtonLocked;
					GuiUpgradeWindow.transform.FindChild("Upgrade_Required").GetComponent<TextMesh>().text = Localization.AddLineBreaks(Localization.GetLocalizedText("#upgrade_required").Replace("[0]", Localization.GetLocalizedText("#upgrade_name_" + neededUpgradeType.ToString().ToLower())), 33);
				}
			}

			RefreshUpgradeWindow(upgradeType);
		}

		/// <summary>
		/// Fills the window's name, picture, level text and description. While below max level, or
		/// when MaxProgress is -1, the description adds the next step and the cost line shows the
		/// next level's price in normal or red colour; at max level the cost line is hidden and
		/// buying is blocked.
		/// </summary>
		public static void RefreshUpgradeWindow(Upgrades.UpgradeType upgradeType)
		{
			Transform upgradeWindow = GuiUpgradeWindow.transform;
			upgradeWindow.FindChild("Upgrade_Name").GetComponent<TextMesh>().text = Localization.AddLineBreaks(Localization.GetLocalizedText("#upgrade_name_" + upgradeType.ToString().ToLower()), 17);
			upgradeWindow.FindChild("Upgrade_Picture/Pic").GetComponent<tk2dSprite>().SetSprite("upgrade_" + upgradeType.ToString().ToLower());
			upgradeWindow.FindChild("Upgrade_Picture/Text").GetComponent<TextMesh>().text = Upgrades.IconText(upgradeType);
			if (Upgrades.MaxUpgraded(upgradeType))
			{
				upgradeWindow.FindChild("Upgrade_Picture/Text").GetComponent<TextMesh>().color = ColorUpgradeProgressTextMaxYes;
			}
			else
			{
				upgradeWindow.FindChild("Upgrade_Picture/Text").GetComponent<TextMesh>().color = ColorUpgradeProgressTextMaxNo;
			}

			string upgradeDescription = Localization.AddLineBreaks(Localization.GetLocalizedText("#upgrade_description_" + upgradeType.ToString().ToLower()), 33);
			if (Save.UpgradeProgress[(int)upgradeType] < Upgrades.MaxProgress(upgradeType) || Upgrades.MaxProgress(upgradeType) == -1)
			{
				if (Save.UpgradeProgress[(int)upgradeType] == 0)
				{
					// At level 0 the description names the first level's effect, except for
					// single-level upgrades, which add nothing here.
					if (Upgrades.MaxProgress(upgradeType) != 1)
					{
						upgradeDescription = upgradeDescription + "\n\n" + Localization.AddLineBreaks(Localization.GetLocalizedText("#upgrade_postfix_first").Replace("[0]", Upgrades.UpgradeEffectText(upgradeType, Save.UpgradeProgress[(int) upgradeType] + 1)), 33);
					}
				}
				else
				{
					// At level 2, for example, the text shows the effect at level 2 and at level
					// 3, and the cost line shows the price of level 3.
					upgradeDescription = upgradeDescription + "\n\n" + Localization.AddLineBreaks(Localization.GetLocalizedText("#upgrade_postfix_progress").Replace("[0]", Upgrades.UpgradeEffectText(upgradeType, Save.UpgradeProgress[(int)upgradeType])).Replace("[1]", Upgrades.UpgradeEffectText(upgradeType, Save.UpgradeProgress[(int)upgradeType] + 1)), 33);
				}
				upgradeWindow.FindChild("Cost_Line/Gold_Count").GetComponent<TextMesh>().text = Localization.GetSeparatedNumber(Upgrades.Cost(upgradeType, Save.UpgradeProgress[(int) upgradeType] + 1));
				if (Upgrades.Buyable(upgradeType))
				{
					upgradeWindow.FindChild("Cost_Line/Gold_Count").GetComponent<TextMesh>().color = ColorUpgradeTextBuyableYes;
				}
				else
				{
					upgradeWindow.FindChild("Cost_Line/Gold_Count").GetComponent<TextMesh>().color = ColorUpgradeTextBuyableNo;
				}
			}
			else
			{
				if (Upgrades.MaxProgress(upgradeType) == 1)
				{
					upgradeDescription = upgradeDescription + "\n\n" + Localization.AddLineBreaks(Localization.GetLocalizedText("#upgrade_postfix_single"), 33);
				}
				else
				{
					upgradeDescription = upgradeDescription + "\n\n" + Localization.AddLineBreaks(Localization.GetLocalizedText("#upgrade_postfix_last").Replace("[0]", Upgrades.UpgradeEffectText(upgradeType, Save.UpgradeProgress[(int)upgradeType])), 33);
				}
				upgradeWindow.FindChild("Cost_Line").gameObject.SetActive(false);
				upgradeWindow.FindChild("Button_Yes").GetComponent<GuiSprite>().ButtonBlocked = true;
				upgradeWindow.FindChild("Button_Yes").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeBuyButtonLocked;
				upgradeWindow.FindChild("Button_Yes").GetComponent<tk2dTiledSprite>().color = ColorUpgradeBuyButtonLocked;
				upgradeWindow.FindChild("Button_Yes_Borders").GetComponent<GuiSprite>().ButtonBlocked = true;
				upgradeWindow.FindChild("Button_Yes_Borders").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeBuyButtonLocked;
				upgradeWindow.FindChild("Button_Yes_Borders").GetComponent<tk2dSlicedSprite>().color = ColorUpgradeBuyButtonLocked;
				upgradeWindow.FindChild("Button_Yes_Pic").GetComponent<GuiSprite>().ButtonBlocked = true;
				upgradeWindow.FindChild("Button_Yes_Pic").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeBuyButtonLocked;
				upgradeWindow.FindChild("Button_Yes_Pic").GetComponent<tk2dSprite>().color = ColorUpgradeBuyButtonLocked;
			}
			// Any "[0]" still left in the text becomes the fixed "25%".
			upgradeDescription = upgradeDescription.Replace("[0]", "25%");
			upgradeWindow.FindChild("Upgrade_Description").GetComponent<TextMesh>().text = upgradeDescription;
		}

		/// <summary>
		/// Closes the upgrade window. It unregisters the window's buttons and their direct children
		/// before destroying it, so GuiButtons keeps no destroyed objects.
		/// </summary>
		public static void CancelUpgradeSelect()
		{
			StopTap();
			SelectUpgradeWindowActive = false;
			UnblockAllButtons();
			foreach (Transform child in GuiUpgradeWindow.transform)
			{
				if (child.GetComponent<GuiSprite>() != null)
				{
					if (child.GetComponent<GuiSprite>().ButtonAction != GuiSprite.ButtonActions.None)
					{
						GuiButtons.Remove(child.gameObject);
						foreach (Transform child2 in child)
						{
							GuiButtons.Remove(child2.gameObject);
						}
					}
				}
			}
			Destroy(GuiUpgradeWindow);
		}
		
		/// <summary>
		/// Buys one level of CurrentUpgrade. The cost is for the next level, and ChangeGold checks
		/// affordability again. The first Magic_damage purchase is detected before
		/// AddUpgradeProgress raises it to 1 and lights up the levels tab. Without enough gold, the
		/// window closes and the bank opens, highlighting the shortfall.
		/// </summary>
		public static void BuyUpgrade()
		{
			int cost = Upgrades.Cost(CurrentUpgrade, 1 + Save.UpgradeProgress[(int)CurrentUpgrade]);
			if (GoldCanBeChanged(-cost))
			{
				ChangeGold(-cost, true);
				if (CurrentUpgrade == Upgrades.UpgradeType.Magic_damage && Save.UpgradeProgress[(int)Upgrades.UpgradeType.Magic_damage] == 0)
				{
					HighlightLevelsTab(true);
				}
				Upgrades.AddUpgradeProgress(CurrentUpgrade, 1);
				RefreshUpgradeWindow(CurrentUpgrade);
				RefreshUpgradesTree();
				Save.WriteOnDisk();
			}
			else
			{
				CancelUpgradeSelect();
				OpenBankToGetGold(cost);
			}
		}

		/// <summary>
		/// Blocks the menu buttons, then opens the language picker with the current language
		/// marked.
		/// </summary>
		public static void OpenLocalesWindow()
		{
			BlockAllButtons();
			GuiLocalesWindow = Instantiate(Resources.Load("GUI/Settings/GUI_Locales_Window")) as GameObject;
			RefreshLocalesButtons();
		}

		/// <summary>
		/// Unregisters every button whose root is the locale window, stepping i back after each
		/// removal, then rebuilds the whole menu on the Settings tab so sprites reload in the new
		/// language.
		/// </summary>
		public static void CloseLocalesWindow()
		{
			UnblockAllButtons();
			for (int i = 0; i < GuiButtons.Count; i++)
			{
				if (GuiButtons[i].transform.root.gameObject == GuiLocalesWindow)
				{
					GuiButtons.Remove(GuiButtons[i]);
					i--;
				}
			}
			Destroy(GuiLocalesWindow);
			CloseMainMenu(); // необходимо для перерендера, чтоб подгрузились заново текстуры в спрайтах, так как они не обновляются
			OpenMainMenu(MainMenuTabs.Settings, false, true);
		}

		/// <summary>
		/// Drops every registered button not flagged DontForgetButton; i is stepped back after each
		/// removal so no entry is skipped.
		/// </summary>
		public static void ForgetAllButtons()
		{
			for (int i = 0; i < GuiButtons.Count; i++)
			{
				if (!GuiButtons[i].GetComponent<GuiSprite>().DontForgetButton)
				{
					GuiButtons.Remove(GuiButtons[i]);
					i--;
				}
			}
		}

		/// <summary>
		/// Shows a modal yes/no dialog wrapped at 30 characters; each action is set on the Button,
		/// Borders and Pic parts of its button. With oneButton the yes button is centred at half
		/// the width, the no button hidden and actionNo unused. A positive goldCost moves the text
		/// by 0.04 widths and shows the price, red when Save.Gold is below it.
		/// </summary>
		public static void ShowDialogWindow(GuiSprite.ButtonActions actionYes, GuiSprite.ButtonActions actionNo, string dialogText, bool oneButton = false, int goldCost = 0)
		{
			StopTap();
			DialogWindowActive = true;
			BlockAllButtons();
			
			GuiDialog = Instantiate(Resources.Load("GUI/GUI_Dialog")) as GameObject;
			GuiDialog.transform.FindChild("Text").GetComponent<TextMesh>().text = Localization.AddLineBreaks(dialogText, 30);
			GuiDialog.transform.FindChild("Button_Yes/Button").GetComponent<GuiSprite>().ButtonAction = actionYes;
			GuiDialog.transform.FindChild("Button_Yes/Borders").GetComponent<GuiSprite>().ButtonAction = actionYes;
			GuiDialog.transform.FindChild("Button_Yes/Pic").GetComponent<GuiSprite>().ButtonAction = actionYes;
			if (!oneButton)
			{
				GuiDialog.transform.FindChild("Button_No/Button").GetComponent<GuiSprite>().ButtonAction = actionNo;
				GuiDialog.transform.FindChild("Button_No/Borders").GetComponent<GuiSprite>().ButtonAction = actionNo;
				GuiDialog.transform.FindChild("Button_No/Pic").GetComponent<GuiSprite>().ButtonAction = actionNo;
			}
			else
			{
				GuiDialog.transform.FindChild("Button_Yes").GetComponent<GuiSpriteParent>().XByWidth = 0.5f;
				GuiDialog.transform.FindChild("Button_Yes").GetComponent<GuiSpriteParent>().ColliderXByWidth = 0.5f;
				GuiDialog.transform.FindChild("Button_No").gameObject.SetActive(false);
			}

			if (goldCost > 0)
			{
				GuiDialog.transform.FindChild("Text").GetComponent<GuiSprite>().YByWidth += 0.04f;
				GuiDialog.transform.FindChild("Gold/Count").GetComponent<TextMesh>().text = Localization.GetSeparatedNumber(goldCost);
				if (Save.Gold >= goldCost)
				{
					GuiDialog.transform.FindChild("Gold/Count").GetComponent<TextMesh>().color = ColorDialogTextBuyableYes;
				}
				else
				{
					GuiDialog.transform.FindChild("Gold/Count").GetComponent<TextMesh>().color = ColorDialogTextBuyableNo;
				}
				GuiDialog.transform.FindChild("Gold").gameObject.SetActive(true);
			}
			GuiDialog.SetActive(true);
		}

		/// <summary>
		/// Closes the dialog, unregistering each grandchild that carries an action, then destroys
		/// it.
		/// </summary>
		public static void CancelDialog()
		{
			StopTap();
			DialogWindowActive = false;
			UnblockAllButtons();
			foreach (Transform mainChild in GuiDialog.transform)
			{
				foreach (Transform child in mainChild)
				{
					if (child.GetComponent<GuiSprite>() != null)
					{
						if (child.GetComponent<GuiSprite>().ButtonAction != GuiSprite.ButtonActions.None)
						{
							GuiButtons.Remove(child.gameObject);
						}
					}
					
				}
			}
			Destroy(GuiDialog);
		}

		/// <summary>
		/// A one-button dialog whose button triggers DialogNo, so pressing it just closes the
		/// dialog.
		/// </summary>
		public static void ShowDialogNoInternet()
		{
			ShowDialogWindow(GuiSprite.ButtonActions.DialogNo, GuiSprite.ButtonActions.DialogNo, Localization.GetLocalizedText("#dialog_no_internet_connection"), true);
		}

		/// <summary>
		/// Fills "[0]" with the current wave and "[1]" with the wave count, so wave 3 of 10 gives
		/// those two numbers.
		/// </summary>
		public static string WaveNumberName()
		{
			return Localization.GetLocalizedText("#wave_number").Replace("[0]", CurrentWaveNumber.ToString()).Replace("[1]", CurrentMaximumWaves.ToString());
		}

		/// <summary>
		/// The wall in slot UnlockedLevels - 1 opens for free when enough stars have been
		/// collected; otherwise a dialog offers to open it for gold.
		/// </summary>
		public static void TryToDestroyWall()
		{
			if (ProgressStars >= Balance.WallProgressRequirements(Save.UnlockedLevels - 1))
			{
				DestroyWall(false);
			}
			else
			{
				ShowDialogWindow(GuiSprite.ButtonActions.UnlockWallForGold, GuiSprite.ButtonActions.DialogNo, Localization.GetLocalizedText("#dialog_unlock_wall_for_gold"), false, Balance.WallGoldRequirements(Save.UnlockedLevels - 1));
			}
		}

		/// <summary>
		/// Marks the wall slot's progress as 1, opens the next level, refreshes the level buttons
		/// and scroll limits, and saves.
		/// </summary>
		public static void DestroyWall(bool forGold)
		{
			GameAnalytics.UnlockWorld(forGold);
			Save.LevelProgress[Save.UnlockedLevels - 1] = 1;
			Save.OpenNewLevel();
			RefreshAllReusableLevels();
			LevelMap.RefreshScrollingMinMaxPositions();
			Save.WriteOnDisk();
		}

		/// <summary>
		/// Takes the gold and opens the wall when affordable; otherwise closes the dialog and sends
		/// the player to the bank with the price as the target. addFromGame is false, so
		/// HistoryGold is not touched.
		/// </summary>
		public static void TryToUnlockWallForGold()
		{
			int cost = Balance.WallGoldRequirements(Save.UnlockedLevels - 1);
			if (Save.Gold >= cost)
			{
				CancelDialog();
				ChangeGold(-cost, false);
				DestroyWall(true);
			}
			else
			{
				CancelDialog();
				OpenBankToGetGold(cost);
			}
		}

		/// <summary>
		/// Passes the shortfall to the bank highlight; with the default of 0 that value is zero or
		/// negative.
		/// </summary>
		public static void OpenBankToGetGold(long neededGold = 0)
		{
			SelectMainMenuTab(MainMenuTabs.Bank);
			Bank.HighlightBestIap(neededGold - Save.Gold);
		}

		/// <summary>
		/// Asks every level button on the map, when the map exists, to refresh itself.
		/// </summary>
		public static void RefreshAllReusableLevels()
		{
			if (GuiLevelMap != null)
			{
				foreach (Transform button in GuiLevelMap.transform.FindChild("Levels"))
				{
					button.GetComponent<GuiLevel>().SetOtherLevel();
				}
			}
		}

		/// <summary>
		/// Opens the level detail scroll and stores the level as Save.LastLevel. The title reads
		/// "world-level", with the level part equal to levelNumber % 6; the tutorial gets its own
		/// title and hides objectives 2 and 3.
		/// </summary>
		public static void ShowLevelSelectWindow(int levelNumber)
		{
			Save.LastLevel = levelNumber;
			StopTap();
			SelectLevelWindowActive = true;
			
			BlockAllButtons();

			string title = string.Empty;
			GuiLevelSelect = Instantiate(Resources.Load("GUI/Level_Map/GUI_Level_Select")) as GameObject;

			if (levelNumber > 0)
			{
				title = Localization.GetLocalizedText("#level_scroll_title").Replace("[0]", LevelMap.WorldNumberByLevelNumber(levelNumber) + "-" + (levelNumber % 6));
				GuiLevelSelect.transform.FindChild("Title/Text").GetComponent<TextMesh>().text = title;
			}
			else
			{
				title = Localization.GetLocalizedText("#level_scroll_title_tutorial");
				GuiLevelSelect.transform.FindChild("Title/Text").GetComponent<TextMesh>().text = title;
			}

			// Progress values 4 through 7 are exactly those with the 4 bit set, and that bit marks
			// the first objective as done.
			if (Save.LevelProgress[levelNumber] >= 4 && Save.LevelProgress[levelNumber] <= 7)
			{
				GuiLevelSelect.transform.FindChild("Objectives/1/Objective/Star").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
				GuiLevelSelect.transform.FindChild("Objectives/1/Objective/Check").gameObject.SetActive(true);
				GuiLevelSelect.transform.FindChild("Objectives/1/Reward").gameObject.SetActive(false);
			}
			else
			{
				GuiLevelSelect.transform.FindChild("Objectives/1/Reward/Count").GetComponent<TextMesh>().text = Localization.GetSeparatedNumber(Balance.GetObjectiveRewardByLevelNumber(levelNumber));
			}
			if (levelNumber > 0)
			{
				if (LevelMap.ObjectiveComplete(levelNumber, 2))
				{
					GuiLevelSelect.transform.FindChild("Objectives/2/Objective/Star").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
					GuiLevelSelect.transform.FindChild("Objectives/2/Objective/Check").gameObject.SetActive(true);
					GuiLevelSelect.transform.FindChild("Objectives/2/Reward").gameObject.SetActive(false);
				}
				else
				{
					GuiLevelSelect.transform.FindChild("Objectives/2/Reward/Count").GetComponent<TextMesh>().text = Localization.GetSeparatedNumber(Balance.GetObjectiveRewardByLevelNumber(levelNumber));						
				}

				if (LevelMap.ObjectiveComplete(levelNumber, 3))
				{
					GuiLevelSelect.transform.FindChild("Objectives/3/Objective/Star").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
					GuiLevelSelect.transform.FindChild("Objectives/3/Objective/Check").gameObject.SetActive(true);
					GuiLevelSelect.transform.FindChild("Objectives/3/Reward").gameObject.SetActive(false);
				}
				else
				{
					GuiLevelSelect.transform.FindChild("Objectives/3/Reward/Count").GetComponent<TextMesh>().text = Localization.GetSeparatedNumber(Balance.GetObjectiveRewardByLevelNumber(levelNumber));						
				}
			}
			else
			{
				GuiLevelSelect.transform.FindChild("Objectives/2").gameObject.SetActive(false);
				GuiLevelSelect.transform.FindChild("Objectives/3").gameObject.SetActive(false);
			}

			Balance.Objective[] objectives = Balance.GetObjectivesByLevelNumber(levelNumber);
			for (int i = 0; i < objectives.Length; i++)
			{
				GuiLevelSelect.transform.FindChild("Objectives").FindChild((i + 1).ToString()).FindChild("Objective/Text").GetComponent<TextMesh>().text = Localization.AddLineBreaks(ObjectiveName(Balance.ActualLevelNumber(levelNumber), objectives[i]), 22);
			}
			
			// Overwrites the global CurrentLevelFeatures, which ShowLevelFeatures reads for the
			// feature list instead of using its levelNumber argument.
			CurrentLevelFeatures = Balance.GetLevelFeaturesByLevelNumber(levelNumber);
			ShowLevelFeatures(GuiLevelSelect.transform.FindChild("Features"), levelNumber);
		}

		/// <summary>
		/// Fills the feature icons for a level. The row is centred by shifting it 0.1 widths left
		/// per extra feature, so three features shift it by -0.2. Monster and boss features search
		/// the collections "Monsters", "Monsters_2" and so on up to "Monsters_10" for the icon
		/// sprite.
		/// </summary>
		private static void ShowLevelFeatures(Transform transformParent, int levelNumber)
		{
			transformParent.FindChild("Features_Shift").GetComponent<GuiSpriteParent>().XByWidth = -0.1f * (CurrentLevelFeatures.Count - 1);
			for (int i = 0; i < CurrentLevelFeatures.Count; i++)
			{
				Transform feature = transformParent.FindChild("Features_Shift").FindChild((i + 1).ToString());
				feature.gameObject.SetActive(true);
				if (CurrentLevelFeatures[i] == Balance.LevelFeature.New_monster)
				{
					for (int j = 1, maxJ = 10; j <= maxJ; j++)
					{
						string suffix = string.Empty;
						if (j > 1)
						{
							suffix = "_" + j;
						}

						string collectionName = "Monsters" + suffix;
						Monster.TypeOfMonster monsterType = MonsterClassification.MonsterByTier(Balance.ActualLevelNumber(levelNumber));
						// In the tutorial, the first two feature icons show the runner and the
						// warrior instead of the tier monster.
						if (levelNumber == 0) // в туторе првые 2 - это раннер и варриор, которые появляются
						{
							if (i == 0)
							{
								monsterType = Monster.TypeOfMonster.Skeleton_runner;
							}
							else if (i == 1)
							{
								monsterType = Monster.TypeOfMonster.Skeleton_warrior;
							}
						}
						string spriteName = "monster_" + monsterType.ToString().ToLower() + "_move1";
						tk2dSpriteCollectionData spriteCollection = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(collectionName);
						if (spriteCollection != null)
						{
							int spriteIndex = spriteCollection.GetSpriteIdByName(spriteName);
							if (spriteIndex != -1)
							{
								feature.transform.FindChild("Icon").GetComponent<tk2dSprite>().SetSprite(spriteCollection, spriteName);
								break;
							}
						}

						// Logs an error only when the tenth collection also lacks the sprite.
						if (j == maxJ)
						{
							DebugLogger.LogError("Sprite for level feature '" + spriteName + "' not found!");
						}
					}
					feature.transform.FindChild("Icon").GetComponent<tk2dSprite>().color = ColorLevelFeaturedMonster;
					feature.transform.FindChild("Text").GetComponent<TextMesh>().text = Localization.GetLocalizedText("#objective_new_monster");
					feature.transform.FindChild("Background").gameObject.SetActive(true);
				}
				else if (CurrentLevelFeatures[i] == Balance.LevelFeature.Boss)
				{
					for (int j = 1, maxJ = 10; j <= maxJ; j++)
					{
						string suffix = string.Empty;
						if (j > 1)
						{
							suffix = "_" + j;
						}

						string collectionName = "Monsters" + suffix;
						string spriteName = Balance.BossOfLevel(levelNumber).ToString().ToLower() + "_move1";
						tk2dSpriteCollectionData spriteCollection = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(collectionName);
						if (spriteCollection != null)
						{
							int spriteIndex = spriteCollection.GetSpriteIdByName(spriteName);
							if (spriteIndex != -1)
							{
								feature.transform.FindChild("Icon").GetComponent<tk2dSprite>().SetSprite(spriteCollection, spriteName);
								break;
							}
						}

						if (j == maxJ)
						{
							DebugLogger.LogError("Sprite for level feature '" + spriteName + "' not found!");
						}
					}
					feature.transform.FindChild("Icon").GetComponent<tk2dSprite>().color = ColorLevelFeaturedMonster;
					feature.transform.FindChild("Text").GetComponent<TextMesh>().text = Localization.GetLocalizedText("#objective_boss");
					feature.transform.FindChild("Background").gameObject.SetActive(true);
				}
				else
				{
					feature.transform.FindChild("Icon").GetComponent<tk2dSprite>().SetSprite("level_feature_" + CurrentLevelFeatures[i].ToString().ToLower());
					feature.transform.FindChild("Text").GetComponent<TextMesh>().color = Balance.FeatureTextColor(CurrentLevelFeatures[i]);
					feature.transform.FindChild("Text").GetComponent<TextMesh>().text = Balance.LevelFeatureText(CurrentLevelFeatures[i]);
				}
			}
		}

		/// <summary>
		/// Looks up the objective text and fills "[0]" with the combo length or the
		/// difficulty-scaled kill target; other objective types are returned unchanged.
		/// </summary>
		public static string ObjectiveName(int levelNumber, Balance.Objective objectiveType)
		{
			string objectiveText = Localization.GetLocalizedText("#objective_" + objectiveType.ToString().ToLower());
					
			if (objectiveType == Balance.Objective.Combo_kill)
			{
				objectiveText = objectiveText.Replace("[0]", Balance.ObjectiveComboCount.ToString());
			}
			else if (objectiveType == Balance.Objective.Ice_crusher)
			{
				objectiveText = objectiveText.Replace("[0]", Balance.ObjectiveDifficultyScaledNumber(levelNumber, objectiveType).ToString());
			}
			else if (objectiveType == Balance.Objective.Kill_with_fireball)
			{
				objectiveText = objectiveText.Replace("[0]", Balance.ObjectiveDifficultyScaledNumber(levelNumber, objectiveType).ToString());
			}
			else if (objectiveType == Balance.Objective.Kill_with_pyroblast)
			{
				objectiveText = objectiveText.Replace("[0]", Balance.ObjectiveDifficultyScaledNumber(levelNumber, objectiveType).ToString());
			}
			else if (objectiveType == Balance.Objective.Kill_with_windflaw)
			{
				objectiveText = objectiveText.Replace("[0]", Balance.ObjectiveDifficultyScaledNumber(levelNumber, objectiveType).ToString());
			}
			else if (objectiveType == Balance.Objective.Kill_with_acidcloud)
			{
				objectiveText = objectiveText.Replace("[0]", Balance.ObjectiveDifficultyScaledNumber(levelNumber, objectiveType).ToString());
			}
			else if (objectiveType == Balance.Objective.Kill_with_thunderstorm)
			{
				objectiveText = objectiveText.Replace("[0]", Balance.ObjectiveDifficultyScaledNumber(levelNumber, objectiveType).ToString());
			}
			return objectiveText;
		}

		/// <summary>
		/// Closes the level detail window after unregistering the action buttons two levels under
		/// its Buttons child.
		/// </summary>
		public static void CancelLevelSelect()
		{
			StopTap();
			SelectLevelWindowActive = false;
			UnblockAllButtons();
			
			foreach (Transform mainChild in GuiLevelSelect.transform.FindChild("Buttons"))
			{
				foreach (Transform child in mainChild)
				{
					if (child.GetComponent<GuiSprite>() != null)
					{
						if (child.GetComponent<GuiSprite>().ButtonAction != GuiSprite.ButtonActions.None)
						{
							GuiButtons.Remove(child.gameObject);
						}
					}

				}
			}
			Destroy(GuiLevelSelect);
		}

		/// <summary>
		/// Locks scrolling and blocks every enabled button that is not flagged DontForgetButton, so
		/// only the newly opened window reacts.
		/// </summary>
		public static void BlockAllButtons()
		{
			ScrollingLocked = true;
			ScrollingNow = false;
			for (int i = 0; i < GuiButtons.Count; i++)
			{
				if (!GuiButtons[i].GetComponent<GuiSprite>().DontForgetButton)
				{
					if (GuiButtons[i].GetComponent<GuiSprite>().ButtonEnabled())
					{
						GuiButtons[i].GetComponent<GuiSprite>().ButtonBlocked = true;
					}
				}
			}
		}
		/// <summary>
		/// Unlocks scrolling and unblocks every button except selected tabs, which stay blocked.
		/// </summary>
		public static void UnblockAllButtons()
		{
			ScrollingLocked = false;
			for (int i = 0; i < GuiButtons.Count; i++)
			{if (!GuiButtons[i].GetComponent<GuiSprite>().TabSelected)
				{
					GuiButtons[i].GetComponent<GuiSprite>().ButtonBlocked = false;
				}
			}
		}

		/// <summary>
		/// A level ends when generation is over and no monster is alive or still spawning, or as
		/// soon as the fort is destroyed.
		/// </summary>
		public static bool LevelCompleted()
		{
			if (LevelGeneration.LevelOver && Monsters.Count == 0 && SpawningMonsters.Count == 0)
			{
				return true;
			}
			if (_fortDestroyed)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks unresolved slots holding the given objective. The three "avoid" objectives fail
		/// at once when their flag is set, and otherwise return Completed without marking the slot,
		/// so they become 2 only in LevelCompleteAnimation. Kill-count objectives are marked once
		/// their counter reaches the scaled target. Combo_kill returns Failed until the combo
		/// happens, as does any call with no matching unresolved slot.
		/// </summary>
		public static ObjectiveState CheckForObjectivesCompletedOrFailed(Balance.Objective objective)
		{
			ObjectiveState returnValue = ObjectiveState.Failed;
			for (int i = 0; i < Balance.GetObjectivesByLevelNumber(CurrentLevel).Length; i++)
			{
				if (ObjectivesCompleted[i] == 0)
				{
					if (Balance.GetObjectivesByLevelNumber(CurrentLevel)[i] == objective)
					{
						switch (objective)
						{
							case Balance.Objective.Dont_receive_damage:
								if (ObjectiveDamageReceived)
								{
									FailObjective(i);
								}	
								else
								{
									returnValue = ObjectiveState.Completed;
								}
								break;
							case Balance.Objective.Combo_kill:
								if (ObjectiveComboPerformed)
								{
									returnValue = ObjectiveState.Completed;
									CompleteObjective(i);
								}
								break;
							case Balance.Objective.Ice_crusher:
								if (ObjectiveFrozenMonstersKilled >= Balance.ObjectiveDifficultyScaledNumber(Balance.ActualLevelNumber(CurrentLevel), objective))
								{
									returnValue = ObjectiveState.Completed;
									CompleteObjective(i);
								}
								else
								{
									returnValue = ObjectiveState.InProgress;
								}
								break;
							case Balance.Objective.Kill_with_fireball:
								if (ObjectiveFireballMonstersKilled >= Balance.ObjectiveDifficultyScaledNumber(Balance.ActualLevelNumber(CurrentLevel), objective))
								{
									returnValue = ObjectiveState.Completed;
									CompleteObjective(i);
								}
								else
								{
									returnValue = ObjectiveState.InProgress;
								}
								break;
							case Balance.Objective.Kill_with_pyroblast:
								if (ObjectivePyroblastMonstersKilled >= Balance.ObjectiveDifficultyScaledNumber(Balance.ActualLevelNumber(CurrentLevel), objective))
								{
									returnValue = ObjectiveState.Completed;
									CompleteObjective(i);
								}
								else
								{
									returnValue = ObjectiveState.InProgress;
								}
								break;
							case Balance.Objective.Kill_with_windflaw:
								if (ObjectiveWindflawMonstersKilled >= Balance.ObjectiveDifficultyScaledNumber(Balance.ActualLevelNumber(CurrentLevel), objective))
								{
									returnValue = ObjectiveState.Completed;
									CompleteObjective(i);
								}
								else
								{
									returnValue = ObjectiveState.InProgress;
								}
								break;
							case Balance.Objective.Kill_with_acidcloud:
								if (ObjectiveAcidcloudMonstersKilled >= Balance.ObjectiveDifficultyScaledNumber(Balance.ActualLevelNumber(CurrentLevel), objective))
								{
									returnValue = ObjectiveState.Completed;
									CompleteObjective(i);
								}
								else
								{
									returnValue = ObjectiveState.InProgress;
								}
								break;
							case Balance.Objective.Kill_with_thunderstorm:
								if (ObjectiveThunderstormMonstersKilled >= Balance.ObjectiveDifficultyScaledNumber(Balance.ActualLevelNumber(CurrentLevel), objective))
								{
									returnValue = ObjectiveState.Completed;
									CompleteObjective(i);
								}
								else
								{
									returnValue = ObjectiveState.InProgress;
								}
								break;
							case Balance.Objective.Perfect_aiming:
								if (ObjectiveSpellMissed)
								{
									FailObjective(i);
								}
								else
								{
									returnValue = ObjectiveState.Completed;
								}
								break;
							case Balance.Objective.Use_fire_spells:
								if (ObjectiveUsedNotFireSpell)
								{
									FailObjective(i);
								}
								else
								{
									returnValue = ObjectiveState.Completed;
								}
								break;
						}
					}
				}
			}

			return returnValue;
		}

		/// <summary>
		/// Marks the slot as completed in this play and floats a message near the top of the
		/// screen, 0.25 widths below the top edge.
		/// </summary>
		private static void CompleteObjective(int numberOfObjective)
		{
			ObjectivesCompleted[numberOfObjective] = 2;
			string objectiveCompleteText = Localization.AddLineBreaks(Localization.GetLocalizedText("#objective_complete_message").Replace("[0]", ObjectiveName(Balance.ActualLevelNumber(CurrentLevel), Balance.GetObjectivesByLevelNumber(CurrentLevel)[numberOfObjective])), 30);
			TextEffect.AddTextEffect(Camera.main.ScreenToWorldPoint(new Vector2(0.5f * Screen.width, Screen.height - 0.25f * Screen.width)), TextEffect.TypeOfEffect.ObjectiveComplete, objectiveCompleteText);
		}

		/// <summary>
		/// Marks the slot as failed and floats the failure message at the same place.
		/// </summary>
		private static void FailObjective(int numberOfObjective)
		{
			ObjectivesCompleted[numberOfObjective] = -1;
			string objectiveFailedText = Localization.AddLineBreaks(Localization.GetLocalizedText("#objective_failed_message").Replace("[0]", ObjectiveName(Balance.ActualLevelNumber(CurrentLevel), Balance.GetObjectivesByLevelNumber(CurrentLevel)[numberOfObjective])), 30);
			TextEffect.AddTextEffect(Camera.main.ScreenToWorldPoint(new Vector2(0.5f * Screen.width, Screen.height - 0.25f * Screen.width)), TextEffect.TypeOfEffect.ObjectiveFailed, objectiveFailedText);
		}

		/// <summary>
		/// On the first call after LevelCompleted turns true, it computes rewards, saves progress
		/// and fills the results screen once; every call then runs the slide-in. GameOver calls it
		/// directly so a defeat is shown without waiting for the next frame.
		/// </summary>
		public static void LevelCompleteAnimation()
		{
			bool showResults = false;
			if (!_levelCompleteAnimationStarted && LevelCompleted())
			{
				StopTap();
				_levelCompleteAnimationStarted = true;
				_levelCompleteAnimation = LevelCompleteAminationMax;
				GamePaused = true;
				SetSpellPanelActivity(false);
				showResults = true;
				GuiGame.transform.FindChild("Button_Pause").gameObject.SetActive(false);
				bool newWorldUnlocked = false;

				// Gold the player collected during the level, shown as "Collected".
				long initialGold = Player.Gold;

				// сбор и вычисление наград
				int[] rewards = new int[3];
				if (!_fortDestroyed)
				{
					// On a win the first objective is set to 2 when it is 0 or -1; a 1 from an
					// earlier play stays 1 and pays nothing.
					if (ObjectivesCompleted[0] <= 0)
					{
						ObjectivesCompleted[0] = 2;
					}
					for (int i = 1; i < Balance.GetObjectivesByLevelNumber(CurrentLevel).Length; i++)
					{
						if (ObjectivesCompleted[i] == 0)
						{
							// Unresolved "avoid" objectives are settled here, since
							// CheckForObjectivesCompletedOrFailed returns Completed for them
							// without marking the slot.
							if (CheckForObjectivesCompletedOrFailed(Balance.GetObjectivesByLevelNumber(CurrentLevel)[i]) == ObjectiveState.Completed)
							{
								ObjectivesCompleted[i] = 2;
							}
						}
					}

					for (int i = 0; i < Balance.GetObjectivesByLevelNumber(CurrentLevel).Length; i++)
					{
						// Only objectives done in this play pay out, each the same per-level
						// amount: slots [1, 2, 2] with a reward of 100 give 200.
						if (ObjectivesCompleted[i] == 2)
						{
							rewards[i] = Balance.GetObjectiveRewardByLevelNumber(CurrentLevel);
						}
					}
				}
				int levelReward = rewards[0] + rewards[1] + rewards[2];
				long finalGold = initialGold + levelReward;
				// The ad offer shows the final total, collected gold plus rewards.
				Ads.RewardForAd = finalGold;

				if (!_fortDestroyed)
				{
					// Beating the newest unlocked level unlocks the next one; newWorldUnlocked is
					// set for any such unlock, and the text below tells a new world from a new
					// level.
					if (CurrentLevel == Save.UnlockedLevels - 1)
					{
						if ((CurrentLevel == 0) && (Save.UnlockedLevels == 1))
						{
							GameAnalytics.FinishTutorialStep(GameAnalytics.TutorialStepName.TutorialComplete);
						}
						Save.OpenNewLevel();
						newWorldUnlocked = true;
					}
				
					Save.LevelProgress[CurrentLevel] = LevelMap.LevelProgressFromObjectivesProgress(ObjectivesCompleted);
				}

				// Only the objective rewards are added to the saved gold here.
				ChangeGold(levelReward, true);

				string levelCompleteTitleText = string.Empty;
				int objectivesSucceeded = 0;
				if (_fortDestroyed)
				{
					levelCompleteTitleText = Localization.GetLocalizedText("#level_complete_title_defeat");
					GuiCompleteLevel.transform.FindChild("Title/Stars").gameObject.SetActive(false);
					GuiCompleteLevel.transform.FindChild("Title/Stars_Grey").gameObject.SetActive(false);
				}
				else
				{
					levelCompleteTitleText = Localization.GetLocalizedText("#level_complete_title_victory");
					// The tutorial shows only the middle star, at full colour.
					if (CurrentLevel == 0)
					{
						GuiCompleteLevel.transform.FindChild("Title/Stars/1").gameObject.SetActive(false);
						GuiCompleteLevel.transform.FindChild("Title/Stars/3").gameObject.SetActive(false);
						GuiCompleteLevel.transform.FindChild("Title/Stars_Grey/1").gameObject.SetActive(false);
						GuiCompleteLevel.transform.FindChild("Title/Stars_Grey/3").gameObject.SetActive(false);
						GuiCompleteLevel.transform.FindChild("Title/Stars/2").GetComponent<tk2dSprite>().color = new Color(1, 1, 1);
					}
					else
					{
						for (int i = 0; i < 3; i++)
						{
							// Stars from earlier plays are dimmed and new ones shown fully; both
							// count toward the succeeded total sent to analytics.
							if (ObjectivesCompleted[i] == 1)
							{
								GuiCompleteLevel.transform.FindChild("Title/Stars").FindChild((i + 1).ToString()).GetComponent<tk2dSprite>().color = ColorOldEarnedStars;
								objectivesSucceeded++;
							}
							else if (ObjectivesCompleted[i] == 2)
							{
								GuiCompleteLevel.transform.FindChild("Title/Stars").FindChild((i + 1).ToString()).GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
								objectivesSucceeded++;
							}
						}
					}
				}
				GuiCompleteLevel.transform.FindChild("Title/Text").GetComponent<TextMesh>().text = levelCompleteTitleText;

				GuiCompleteLevel.transform.FindChild("Collected/Count").GetComponent<TextMesh>().text = Localization.GetSeparatedNumberLong(initialGold);
				GuiCompleteLevel.transform.FindChild("Total/Count").GetComponent<TextMesh>().text = Localization.GetSeparatedNumberLong(finalGold);

				if (levelReward == 0)
				{
					GuiCompleteLevel.transform.FindChild("Total").gameObject.SetActive(false);
				}
				// With a defeat or no reward, the ad offer moves up to 0.9 of the screen height.
				if (_fortDestroyed || levelReward == 0)
				{
					GuiCompleteLevel.transform.FindChild("Watch_Ad").GetComponent<GuiSpriteParent>().YByHeight = 0.9f;
					GuiCompleteLevel.transform.FindChild("Watch_Ad").GetComponent<GuiSpriteParent>().ColliderYByHeight = 0.9f;
					GuiCompleteLevel.transform.FindChild("Ad_Reward").GetComponent<GuiSpriteParent>().YByHeight = 0.9f;
				}

				// The ad button is shown now if an ad is ready; otherwise it is hidden, and the
				// animation loop keeps checking so it can appear later.
				Ads.RewardReceived = false;
				if (Ads.CanShowVideoAd())
				{
					ShowVideoAdButton();
				}
				else
				{
					GuiCompleteLevel.transform.FindChild("Watch_Ad").gameObject.SetActive(false);
				}

				int missed = 0;
				// Completed rows are packed upward and missing ones are hidden from the bottom.
				// For [2, 1, 2], slot 1 fills Objective_1, slot 2 hides Objective_3 and slot 3
				// fills Objective_2.
				for (int i = 0; i < 3; i++)
				{
					if (ObjectivesCompleted[i] == 2)
					{
						GuiCompleteLevel.transform.FindChild("Objective_" + (i + 1 - missed)).FindChild("Count").GetComponent<TextMesh>().text = Localization.GetSeparatedNumber(rewards[i]);
						GuiCompleteLevel.transform.FindChild("Objective_" + (i + 1 - missed)).FindChild("Text").GetComponent<TextMesh>().text = Localization.AddLineBreaks(ObjectiveName(Balance.ActualLevelNumber(CurrentLevel), Balance.GetObjectivesByLevelNumber(CurrentLevel)[i]), 22);
					}
					else // пропавшие объекты будем скрывать в самый конец, иначе анимация некрасиво сработает с пропусками
					{
						missed++;
						GuiCompleteLevel.transform.FindChild("Objective_" + (4 - missed)).gameObject.SetActive(false);
					}
				}

				if (!newWorldUnlocked)
				{
					GuiCompleteLevel.transform.FindChild("Unlocked").gameObject.SetActive(false);
				}
				else if (((Save.UnlockedLevels - 1) % 6) == 0)
				{
					GuiCompleteLevel.transform.FindChild("Unlocked/Text").GetComponent<TextMesh>().text = Localization.GetLocalizedText("#level_complete_new_world_available");
				}
				else
				{
					GuiCompleteLevel.transform.FindChild("Unlocked/Text").GetComponent<TextMesh>().text = Localization.GetLocalizedText("#level_complete_new_level_unlocked");
				}

				GameAnalytics.CompleteLevel(Balance.ActualLevelNumber(CurrentLevel), newWorldUnlocked, objectivesSucceeded);
				HighlightUpgradesButton(Upgrades.AtLeastOneUpgradeBuyable());

				Save.WriteOnDisk();
			}

			//анимация
			if (_levelCompleteAnimationStarted)
			{
				// Counts the slide-in down with unscaled time, so it plays regardless of time
				// scale.
				if (_levelCompleteAnimation > 0)
				{
					_levelCompleteAnimation -= Time.unscaledDeltaTime;
					if (_levelCompleteAnimation <= 0)
					{
						_levelCompleteAnimation = 0;
					}
					Color backgroundColor;
					if (_fortDestroyed)
					{
						backgroundColor = ColorLevelFailedBackground;
					}
					else
					{
						backgroundColor = ColorLevelCompleteBackground;
					}
					// Background alpha rises with progress p = 1 - t / 1.5, from 0 to the full
					// colour alpha.
					GuiCompleteLevel.transform.FindChild("GUI_Background").GetComponent<tk2dSprite>().color = new Color(backgroundColor.r, backgroundColor.g, backgroundColor.b, backgroundColor.a * (1f - _levelCompleteAnimation / LevelCompleteAminationMax));
					float shiftX = 0;
					float currentShiftX = 0;

					// заголовок
					shiftX = 7;
					// Each row starts at 7 * (offset + p) and is clamped to 0, so rows arrive one
					// after another. The title starts at -2.8 and settles when p reaches 0.4,
					// after 0.6 of the 1.5 seconds; each later row arrives 0.025 of progress
					// later.
					currentShiftX = shiftX * (-0.4f + (1f - _levelCompleteAnimation / LevelCompleteAminationMax));
					if (currentShiftX > 0)
					{
						currentShiftX = 0;
					}
					GuiCompleteLevel.transform.FindChild("Title").GetComponent<GuiSpriteParent>().XByWidth = currentShiftX;

					currentShiftX = shiftX * (-0.425f + (1f - _levelCompleteAnimation / LevelCompleteAminationMax));
					if (currentShiftX > 0)
					{
						currentShiftX = 0;
					}
					GuiCompleteLevel.transform.FindChild("Collected").GetComponent<GuiSpriteParent>().XByWidth = currentShiftX;

					currentShiftX = shiftX * (-0.45f + (1f - _levelCompleteAnimation / LevelCompleteAminationMax));
					if (currentShiftX > 0)
					{
						currentShiftX = 0;
					}
					GuiCompleteLevel.transform.FindChild("Objective_1").GetComponent<GuiSpriteParent>().XByWidth = currentShiftX;

					currentShiftX = shiftX * (-0.475f + (1f - _levelCompleteAnimation / LevelCompleteAminationMax));
					if (currentShiftX > 0)
					{
						currentShiftX = 0;
					}
					GuiCompleteLevel.transform.FindChild("Objective_2").GetComponent<GuiSpriteParent>().XByWidth = currentShiftX;

					currentShiftX = shiftX * (-0.5f + (1f - _levelCompleteAnimation / LevelCompleteAminationMax));
					if (currentShiftX > 0)
					{
						currentShiftX = 0;
					}
					GuiCompleteLevel.transform.FindChild("Objective_3").GetComponent<GuiSpriteParent>().XByWidth = currentShiftX;

					currentShiftX = shiftX * (-0.525f + (1f - _levelCompleteAnimation / LevelCompleteAminationMax));
					if (currentShiftX > 0)
					{
						currentShiftX = 0;
					}
					GuiCompleteLevel.transform.FindChild("Unlocked").GetComponent<GuiSpriteParent>().XByWidth = currentShiftX;

					currentShiftX = shiftX * (-0.55f + (1f - _levelCompleteAnimation / LevelCompleteAminationMax));
					if (currentShiftX > 0)
					{
						currentShiftX = 0;
					}
					GuiCompleteLevel.transform.FindChild("Total").GetComponent<GuiSpriteParent>().XByWidth = currentShiftX;
					GuiCompleteLevel.transform.FindChild("Watch_Ad").GetComponent<GuiSpriteParent>().XByWidth = currentShiftX;
					GuiCompleteLevel.transform.FindChild("Watch_Ad").GetComponent<GuiSpriteParent>().ColliderXByWidth = currentShiftX;

					// кнопки
					shiftX = 2;
					// The buttons rise from -1.5 widths and settle at p = 0.75, and their collider
					// moves with them.
					currentShiftX = shiftX * (-0.75f + (1f - _levelCompleteAnimation / LevelCompleteAminationMax));
					if (currentShiftX > 0)
					{
						currentShiftX = 0;
					}
					GuiCompleteLevel.transform.FindChild("Buttons").GetComponent<GuiSpriteParent>().YByWidth = currentShiftX;
					GuiCompleteLevel.transform.FindChild("Buttons").GetComponent<GuiSpriteParent>().ColliderYByWidth = currentShiftX;
				}

				// A video ad that becomes available while the results are showing still gets its
				// button.
				if (!Ads.RewardReceived && Ads.CanShowVideoAd())
				{
					ShowVideoAdButton();
				}
			}
			// On defeat the objective rows stay hidden on every frame.
			if (_fortDestroyed)
			{
				GuiCompleteLevel.transform.FindChild("Objective_1").gameObject.SetActive(false);
				GuiCompleteLevel.transform.FindChild("Objective_2").gameObject.SetActive(false);
				GuiCompleteLevel.transform.FindChild("Objective_3").gameObject.SetActive(false);
			}
			if (showResults)
			{
				// The results screen is activated only on the frame the level ends.
				GuiCompleteLevel.SetActive(true);
			}
		}

		/// <summary>
		/// Sets the ad text to "+" and the final gold, and only while the button is still hidden.
		/// </summary>
		private static void ShowVideoAdButton()
		{
			if (!GuiCompleteLevel.transform.FindChild("Watch_Ad").gameObject.activeSelf)
			{
				GuiCompleteLevel.transform.FindChild("Watch_Ad/Text").GetComponent<TextMesh>().text = "+" + Localization.GetSeparatedNumberLong(Ads.RewardForAd);
				GuiCompleteLevel.transform.FindChild("Watch_Ad").gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// A tap counts as being in the fort zone when it is below 40% of the height plus the touch
		/// interval and within the screen's width. On 1080x1920 the limit is 768 + 96 = 864 pixels
		/// when starting, and a tap already in progress gets 3% of the width more, reaching 896.4.
		/// </summary>
		public static bool TapInFortZone(bool tapStarted)
		{
			float tapAdditionalSpace = 0;
			if (!tapStarted)
			{
				tapAdditionalSpace = PlayerFortWallTouchInterval * Screen.height + PlayerFortWallTouchIntervalEscape * Screen.width;
			}
			else
			{
				tapAdditionalSpace = PlayerFortWallTouchInterval * Screen.height;
			}

			if (MainTapPosition().y <= Screen.height * PlayerFortScreenPart + tapAdditionalSpace)
			{
				if (MainTapPosition().x >= 0)
				{
					if (MainTapPosition().x <= Screen.width)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// On desktop builds that are not web builds, switches to full screen at the last entry of
		/// Screen.resolutions, which the existing comment says is the largest.
		/// </summary>
		private static void SetMaxScreenResolution()
		{
			if (PcBuild() && !WebBuild())
			{
				Resolution[] resolutions = Screen.resolutions;
				if (resolutions.Length > 0)
				{
					Screen.SetResolution(resolutions[resolutions.Length - 1].width, resolutions[resolutions.Length - 1].height, true); // в массиве самое большое разрешение лежит в последней ячейке
				}
			}
		}

		/// <summary>
		/// True for the web player platforms and WebGL.
		/// </summary>
		public static bool WebBuild()
		{
			bool isWebBuild = false;
			if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WebGLPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
			{
				isWebBuild = true;
			}
			return isWebBuild;
		}

		/// <summary>
		/// True for the editors and the desktop, web and WP8Player platforms, which are handled
		/// with mouse input.
		/// </summary>
		public static bool PcBuild()
		{
			bool isPcBuild = false;
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
			{
				isPcBuild = true;
			}
			else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.OSXDashboardPlayer || Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WebGLPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.WP8Player)
			{
				isPcBuild = true;
			}
			return isPcBuild;
		}

		/// <summary>
		/// Exactly the complement of PcBuild, so every platform uses either mouse or touch
		/// handling.
		/// </summary>
		public static bool MobileBuild()
		{
			return !PcBuild();
		}

		public static bool InEditor()
		{
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Destroys the fort, bursts 15 wall shards and stones in random directions at speeds from
		/// 3 to 6.5, spread ±3.5 world units horizontally at 41% of the screen height, and shows
		/// the defeat screen.
		/// </summary>
		public static void GameOver()
		{
			_fortDestroyed = true;
			FortDestroy();
			Effect.TypeOfEffect partEffect = Effect.TypeOfEffect.Part_wall_shard;
			Vector3 spawnPosition = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height * 0.41f, 0f));
			
			for (int i = 0; i < DestroyFortEffectsCount; i++)
			{
				// The integer Range excludes its upper bound, so it picks 0 or 1 with equal
				// chance.
				switch (UnityEngine.Random.Range(0, 2))
				{
					case 0:
						partEffect = Effect.TypeOfEffect.Part_wall_shard;
						break;
					case 1:
						partEffect = Effect.TypeOfEffect.Part_wall_stone;
						break;
				}
				float speed = UnityEngine.Random.Range(DestroyFortEffectMinSpeed, DestroyFortEffectMaxSpeed);
				float angle = UnityEngine.Random.Range(0, 2 * Mathf.PI);
				Vector2 speedShift = new Vector2(speed * Mathf.Cos(angle), speed * Mathf.Sin(angle));

				spawnPosition = new Vector3(UnityEngine.Random.Range(-DestroyFortEffectSpreadWidth * 0.5f, DestroyFortEffectSpreadWidth * 0.5f), spawnPosition.y, 0);
				Effect.AddEffect(spawnPosition, Vector3.one, partEffect, false, speedShift, -90f, -90f, 1);

			}
			
			LevelCompleteAnimation();
		}

		/// <summary>
		/// Converts the title timer into a horizontal position: 0.5 of the width while holding,
		/// with slides twice as fast as time. At -2 the shift is -1 and the title sits at -0.5, off
		/// screen on the left; at 2 it is at 1.5, off screen on the right.
		/// </summary>
		private static void LevelTitleSetGuiPosition()
		{
			float additionalShift = 0;
			float guiXPositionByWidth = 0.5f;
			if (_levelTitleAnimation < LevelTitleAnimationStates[1])
			{
				additionalShift = (_levelTitleAnimation - LevelTitleAnimationStates[1]) * 2;
			}
			else if (_levelTitleAnimation > LevelTitleAnimationStates[2])
			{
				additionalShift = (_levelTitleAnimation - LevelTitleAnimationStates[2]) * 2;
			}
			guiXPositionByWidth = 0.5f + additionalShift;
			GuiLevelTitle.GetComponent<GuiSpriteParent>().XByWidth = guiXPositionByWidth;
		}

		/// <summary>
		/// Moving the timer to its end stops LevelTitleAnimation and parks the title off screen
		/// before it is hidden.
		/// </summary>
		public static void HideLevelTitle()
		{
			_levelTitleAnimation = LevelTitleAnimationStates[3];
			LevelTitleSetGuiPosition();
			GuiLevelTitle.transform.FindChild("Text").GetComponent<GuiSprite>().GuiResize(); // фикс бага, при котором появившись поздно - заголовок отображался в левом углу
			GuiLevelTitle.SetActive(false);
		}

		/// <summary>
		/// Restarts the title timeline from the left and sets its text and colour.
		/// </summary>
		public static void ShowLevelTitle(string text, Color color)
		{
			_levelTitleAnimation = LevelTitleAnimationStates[0];
			LevelTitleSetGuiPosition();
			GuiLevelTitle.transform.FindChild("Text").GetComponent<TextMesh>().text = text;
			GuiLevelTitle.transform.FindChild("Text").GetComponent<TextMesh>().color = color;
			GuiLevelTitle.SetActive(true);
		}

		/// <summary>
		/// Advances the title with unscaled time; OnUpdate calls it only while the level is not
		/// paused, so pausing freezes the title in place.
		/// </summary>
		private static void LevelTitleAnimation()
		{
			if (_levelTitleAnimation < LevelTitleAnimationStates[3])
			{
				_levelTitleAnimation += Time.unscaledDeltaTime;
				if (_levelTitleAnimation >= LevelTitleAnimationStates[3])
				{
					HideLevelTitle();
				}
				else
				{
					LevelTitleSetGuiPosition();
				}
			}
		}

		/// <summary>
		/// Same position mapping as the title with the notification timeline; at -2.25 the shift is
		/// -1.5, giving a position of -1.0.
		/// </summary>
		private static void NotificationSetGuiPosition()
		{
			float additionalShift = 0;
			float guiXPositionByWidth = 0.5f;
			if (_notificationAnimation < NotificationAnimationStates[1])
			{
				additionalShift = (_notificationAnimation - NotificationAnimationStates[1]) * 2;
			}
			else if (_notificationAnimation > NotificationAnimationStates[2])
			{
				additionalShift = (_notificationAnimation - NotificationAnimationStates[2]) * 2;
			}
			guiXPositionByWidth = 0.5f + additionalShift;
			GuiNotification.GetComponent<GuiSpriteParent>().XByWidth = guiXPositionByWidth;
		}

		public static void HideNotification()
		{
			_notificationAnimation = NotificationAnimationStates[3];
			NotificationSetGuiPosition();
			GuiNotification.SetActive(false);
		}

		public static void ShowNotification(string text, string iconName)
		{
			_notificationAnimation = NotificationAnimationStates[0];
			NotificationSetGuiPosition();
			GuiNotification.transform.FindChild("Text").GetComponent<TextMesh>().text = text;
			GuiNotification.transform.FindChild("Icon").GetComponent<tk2dSprite>().SetSprite(iconName);
			GuiNotification.SetActive(true);
		}

		/// <summary>
		/// Runs in every state but uses scaled time, so notifications freeze while time scale is 0
		/// and while the application is paused.
		/// </summary>
		private static void NotificationAnimation()
		{
			if (!ApplicationPaused)
			{
				if (_notificationAnimation < NotificationAnimationStates[3])
				{
					_notificationAnimation += Time.deltaTime;
					if (_notificationAnimation >= NotificationAnimationStates[3])
					{
						HideNotification();
					}
					else 
					{
						NotificationSetGuiPosition();
					}
				}
			}
		}

		/// <summary>
		/// Sets the timer to its end, which makes DamageBordersChangeColor fully transparent.
		/// </summary>
		private static void HideDamageBorders()
		{
			_damageBordersAnimation = DamageBordersAnimationMax;
			DamageBordersChangeColor();
		}

		/// <summary>
		/// Starts a new flash in the given colour, replacing any flash in progress.
		/// </summary>
		public static void ShowDamageBorders(Color color)
		{
			_damageBordersColor = color;
			_damageBordersAnimation = 0;
			DamageBordersChangeColor();
		}

		private static void DamageBordersAnimation()
		{
			if (_damageBordersAnimation < DamageBordersAnimationMax)
			{
				_damageBordersAnimation += Time.deltaTime;
				if (_damageBordersAnimation >= DamageBordersAnimationMax)
				{
					HideDamageBorders();
				}
				else
				{
					DamageBordersChangeColor();
				}
			}
		}

		/// <summary>
		/// The alpha rises linearly to full at the midpoint and falls back to zero over 0.35
		/// seconds: at 0.0875 seconds the factor is 1 - 0.0875 * 2 / 0.35 = 0.5.
		/// </summary>
		private static void DamageBordersChangeColor()
		{
			Color damageBordersColor = new Color(0, 0, 0, 0);
			if (_damageBordersAnimation < DamageBordersAnimationMax)
			{
				float coefficient = 1f - Mathf.Abs(_damageBordersAnimation - DamageBordersAnimationMax * 0.5f) * 2f / DamageBordersAnimationMax;
				damageBordersColor = new Color(_damageBordersColor.r, _damageBordersColor.g, _damageBordersColor.b, _damageBordersColor.a * coefficient);
			}
			GuiDamageBorders.transform.FindChild("Borders").GetComponent<tk2dSlicedSprite>().color = damageBordersColor;
		}
		
		/// <summary>
		/// Chooses one of five wall sprites in steps of 20% health, with each boundary going to the
		/// lower sprite: 0.5 gives hp60 and exactly 0.8 gives hp80. The sprite is set only when it
		/// changes.
		/// </summary>
		public static void SetFortSprite(float healthPercent)
		{
			string spriteName;
			if (healthPercent > 0.8f)
			{
				spriteName = "castle_standard_wall_hp100";
			}
			else if (healthPercent > 0.6f)
			{
				spriteName = "castle_standard_wall_hp80";
			}
			else if (healthPercent > 0.4f)
			{
				spriteName = "castle_standard_wall_hp60";
			}
			else if (healthPercent > 0.2f)
			{
				spriteName = "castle_standard_wall_hp40";
			}
			else
			{
				spriteName = "castle_standard_wall_hp20";
			}
			if (PlayerFort.transform.FindChild("Wall").GetComponent<tk2dSprite>().CurrentSprite.name != spriteName)
			{
				PlayerFort.transform.FindChild("Wall").GetComponent<tk2dSprite>().SetSprite(spriteName);
			}
		}

		/// <summary>
		/// Disables the fort's collider and swaps the wall for the destroyed-wall animation.
		/// </summary>
		private static void FortDestroy()
		{
			SetFortSprite(0);
			PlayerFort.GetComponent<BoxCollider2D>().enabled = false;
			PlayerFort.transform.FindChild("Destroyed_Wall").gameObject.SetActive(true);
			PlayerFort.transform.FindChild("Destroyed_Wall").GetComponent<tk2dSpriteAnimator>().Play();
			PlayerFort.transform.FindChild("Wall").gameObject.SetActive(false);
		}

		/// <summary>
		/// Restores the full-health wall and collider, and rewinds and hides the destroyed-wall
		/// animation.
		/// </summary>
		private static void FortRepair()
		{
			SetFortSprite(1f);
			PlayerFort.GetComponent<BoxCollider2D>().enabled = true;
			PlayerFort.transform.FindChild("Wall").gameObject.SetActive(true);
			PlayerFort.transform.FindChild("Destroyed_Wall").GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();
			PlayerFort.transform.FindChild("Destroyed_Wall").gameObject.SetActive(false);
		}

		/// <summary>
		/// Deactivates the object and moves it under the shared Trash object.
		/// </summary>
		public static void AddToTrash(GameObject obj)
		{
			obj.SetActive(false);
			obj.transform.parent = Trash.transform;
		}

		/// <summary>
		/// Toggles sound between 0 and 1, applies it, updates the icon on whichever screen shows
		/// one, and saves.
		/// </summary>
		public static void SoundOnOff()
		{
			if (Save.SoundVolume == 0)
			{
				Save.SoundVolume = 1;
			}
			else
			{
				Save.SoundVolume = 0;
			}
			SoundSource.volume = Save.SoundVolume;
			if (GameState == GameStates.Game)
			{
				GuiPause.transform.FindChild("Button_Sound/Button_Sound_Off_Pic").gameObject.SetActive(Save.SoundVolume == 0);
			}
			else if (GameState == GameStates.MainMenu)
			{
				GuiSettings.transform.FindChild("Button_Sound/Button_Sound_Off_Pic").gameObject.SetActive(Save.SoundVolume == 0);
			}
			Save.WriteOnDisk();
		}

		/// <summary>
		/// Applies the change only when gold would not go negative, otherwise ignores it. Positive
		/// changes earned in play also raise HistoryGold, and the menu counters refresh when asked.
		/// </summary>
		public static void ChangeGold(long goldChange, bool addFromGame, bool refreshGui = true)
		{
			if (GoldCanBeChanged(goldChange))
			{
				Save.Gold += goldChange;
				if (addFromGame)
				{
					if (goldChange > 0)
					{
						Save.HistoryGold += goldChange;
					}
				}

				if (refreshGui)
				{
					RefreshMainMenuResources();
				}
			}
		}

		/// <summary>
		/// With 50 gold a change of -80 gives -30 and is refused, while -50 is allowed.
		/// </summary>
		public static bool GoldCanBeChanged(long goldChange)
		{
			if (Save.Gold + goldChange >= 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Writes gold and stars to the menu and refreshes the level buttons, but only in the menu
		/// state, when GuiMainMenu exists.
		/// </summary>
		public static void RefreshMainMenuResources()
		{
			if (GameState == GameStates.MainMenu)
			{
				GuiMainMenu.transform.FindChild("Gold/Count").GetComponent<TextMesh>().text = Localization.GetSeparatedNumberLong(Save.Gold);
				GuiMainMenu.transform.FindChild("Stars/Count").GetComponent<TextMesh>().text = Localization.GetSeparatedNumber(ProgressStars);
				RefreshAllReusableLevels();
			}
		}

		/// <summary>
		/// Toggles music, setting the two child sources named "0" and "1" to half the saved volume;
		/// updates the icon and saves.
		/// </summary>
		public static void MusicOnOff()
		{
			if (Save.MusicVolume == 0)
			{
				Save.MusicVolume = 1;
			}
			else
			{
				Save.MusicVolume = 0;
			}
			MusicObject.transform.FindChild("0").GetComponent<AudioSource>().volume = 0.5f * Save.MusicVolume;
			MusicObject.transform.FindChild("1").GetComponent<AudioSource>().volume = 0.5f * Save.MusicVolume;
			
			if (GameState == GameStates.Game)
			{
				GuiPause.transform.FindChild("Button_Music/Button_Music_Off_Pic").gameObject.SetActive(Save.MusicVolume == 0);
			}
			else if (GameState == GameStates.MainMenu)
			{
				GuiSettings.transform.FindChild("Button_Music/Button_Music_Off_Pic").gameObject.SetActive(Save.MusicVolume == 0);
			}
			Save.WriteOnDisk();
		}

		/// <summary>
		/// Stores the language, refreshes the picker's title text and selection and saves; the full
		/// menu rebuild happens in CloseLocalesWindow.
		/// </summary>
		public static void ChangeLocale(Localization.Languages language)
		{
			Save.Locale = (int)language;
			GuiLocalesWindow.transform.Find("Text").GetComponent<TextMesh>().text = Localization.GetLocalizedText("#settings_choose_language");
			RefreshLocalesButtons();
			Save.WriteOnDisk();
		}

		/// <summary>
		/// Seconds left in the touch-zone hint, counting down from ShowTouchZoneMax; zero means
		/// hidden.
		/// </summary>
		private static float _showTouchZone;
		private static void HideTouchZone()
		{
			_showTouchZone = 0;
			ChangeTouchZoneTransparency();
		}

		/// <summary>
		/// With interrupt false the hint starts only when none is showing; with true it always
		/// restarts.
		/// </summary>
		private static void ShowTouchZone(bool interrupt)
		{
			if (interrupt || (!interrupt && _showTouchZone <= 0))
			{
				GuiTouchZone.transform.FindChild("Text").GetComponent<TextMesh>().text = Localization.GetLocalizedText("#hint_touch_zone");
				_showTouchZone = ShowTouchZoneMax;
				ChangeTouchZoneTransparency();
			}
		}

		/// <summary>
		/// Drains the hint with scaled time and hides it fully once the time runs out.
		/// </summary>
		private static void ChangeTouchZone()
		{
			if (_showTouchZone > 0)
			{
				_showTouchZone -= Time.deltaTime;
				if (_showTouchZone <= 0)
				{
					HideTouchZone();
				}
				else
				{
					ChangeTouchZoneTransparency();
				}
			}
		}

		/// <summary>
		/// Reacts only the first time the combo reaches the objective length, then settles the
		/// Combo_kill objective.
		/// </summary>
		public static void CheckForComboPerformed()
		{
			if (!ObjectiveComboPerformed && CurrentCombo >= Balance.ObjectiveComboCount)
			{
				ObjectiveComboPerformed = true;
				CheckForObjectivesCompletedOrFailed(Balance.Objective.Combo_kill);
			}
		}

		/// <summary>
		/// The hint fades in and out as a triangle peaking at 1.25 times each colour's alpha: at
		/// 0.625 seconds the red zone reaches 0.25 * 1.25 = 0.3125, and at 0 or 1.25 seconds it is
		/// invisible.
		/// </summary>
		private static void ChangeTouchZoneTransparency()
		{
			float coefficient = (ShowTouchZoneMax * 0.5f - Mathf.Abs(_showTouchZone - ShowTouchZoneMax * 0.5f)) * 2f;
			GuiTouchZone.transform.FindChild("Red_Zone").GetComponent<tk2dSprite>().color = new Color(ColorTouchRedZone.r, ColorTouchRedZone.g, ColorTouchRedZone.b, ColorTouchRedZone.a * coefficient);
			GuiTouchZone.transform.FindChild("Green_Zone").GetComponent<tk2dSprite>().color = new Color(ColorTouchGreenZone.r, ColorTouchGreenZone.g, ColorTouchGreenZone.b, ColorTouchGreenZone.a * coefficient);
			GuiTouchZone.transform.FindChild("Text").GetComponent<TextMesh>().color = new Color(ColorTouchGreenZoneText.r, ColorTouchGreenZoneText.g, ColorTouchGreenZoneText.b, ColorTouchGreenZoneText.a * coefficient);
		}

		/// <summary>
		/// Touch builds read the main finger's position, which becomes the mouse position when that
		/// finger is gone; mouse builds use the mouse directly.
		/// </summary>
		public static Vector2 MainTapPosition()
		{
			if (MobileBuild())
			{
				return TouchPositionByFingerId(TapFingerId);
			}
			return Input.mousePosition;
		}

		/// <summary>
		/// Tells whether the finger recorded in TapFingerId is still among this frame's touches.
		/// </summary>
		public static bool MainTapExists()
		{
			bool foundId = false;
			for (int i = 0; i < Input.touches.Length; i++)
			{
				if (Input.touches[i].fingerId == TapFingerId)
				{
					foundId = true;
					break;
				}
			}
			return foundId;
		}
		
		public static Vector2 TouchPositionByFingerId(int fingerId)
		{
			for (int i = 0; i < Input.touches.Length; i++)
			{
				if (Input.touches[i].fingerId == fingerId)
				{
					return Input.touches[i].position;
				}
			}
			return Input.mousePosition;
		}
		
		/// <summary>
		/// Number of members of the enum; loops here cast each index back to the enum, which relies
		/// on the values running from zero without gaps.
		/// </summary>
		public static int CountEnum<T>()
		{
			return Enum.GetValues(typeof(T)).Length;
		}

		/// <summary>
		/// Picks a uniformly random member; the integer Range excludes its upper bound, so every
		/// index is valid.
		/// </summary>
		public static T RandomEnum<T>()
		{
			Array values = Enum.GetValues(typeof(T));
			return (T)values.GetValue(UnityEngine.Random.Range(0, values.Length));
		}

		/// <summary>
		/// Losing focus and pausing both go through ApplicationPause; only a real pause sets
		/// LeftApplication.
		/// </summary>
		void OnApplicationPause(bool pauseStatus)
		{
			ApplicationPause(pauseStatus);
			if (pauseStatus)
			{
				LeftApplication = true;
			}
		}

		void OnApplicationFocus(bool focusStatus)
		{
			ApplicationPause(!focusStatus);
		}

		/// <summary>
		/// Ignored in the editor. Outside it, records the state and opens the pause menu if a level
		/// is running unpaused; regaining focus does not resume the game.
		/// </summary>
		private void ApplicationPause(bool newPauseState)
		{
			if (!InEditor())
			{
				ApplicationPaused = newPauseState;
				if (ApplicationPaused)
				{
					if (GameState == GameStates.Game)
					{
						if (!GamePaused)
						{
							PauseGame();
						}
					}
				}
			}
		}

		/// <summary>
		/// False only when the platform reports the network as not reachable.
		/// </summary>
		public static bool InternetConnectionExists()
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Opens the about panel with version and player ID, blocking the other buttons but
		/// unlocking scrolling again so the credits can scroll. The minimum scroll y is -2.59 plus
		/// the height-to-width ratio, about -0.81 on 1080x1920, and is clamped to 0 on very tall
		/// screens.
		/// </summary>
		public static void OpenAbout()
		{
			StopTap();
			BlockAllButtons();

			GuiAbout = Instantiate(Resources.Load("GUI/Settings/GUI_About")) as GameObject;
			GuiAbout.transform.Find("Scrolling_Objects/Credits/Version/Text").GetComponent<TextMesh>().text = Localization.GetLocalizedText("#about_version").Replace("[0]", Application.version);
			GuiAbout.transform.Find("Scrolling_Objects/Credits/Player_ID/Text").GetComponent<TextMesh>().text = Localization.GetLocalizedText("#about_player_id").Replace("[0]", GameAnalytics.PlayerId);
			float yPos = -2.59f + Screen.height / (float)Screen.width;
			if (yPos > 0) // если экран слишком широкий - у дерева могут остаться свободные места снизу, не даем проваливаться пол экран (минимальное движение на равный винтерфейс должно быть)
			{
				yPos = 0;
			}
			GuiAbout.GetComponent<GuiScroll>().ScrollingMinPosition.y = yPos;
			ScrollingLocked = false;
			SetNewScrolling(GuiAbout);
		}

		/// <summary>
		/// Unregisters the action buttons two levels under the panel's Buttons child, then destroys
		/// it.
		/// </summary>
		public static void CloseAbout()
		{
			StopTap();
			UnblockAllButtons();

			foreach (Transform mainChild in GuiAbout.transform.FindChild("Buttons"))
			{
				foreach (Transform child in mainChild)
				{
					if (child.GetComponent<GuiSprite>() != null)
					{
						if (child.GetComponent<GuiSprite>().ButtonAction != GuiSprite.ButtonActions.None)
						{
							GuiButtons.Remove(child.gameObject);
						}
					}

				}
			}

			Destroy(GuiAbout);
		}

		/// <summary>
		/// Web builds open the link in a new browser tab through JavaScript; the others use
		/// Application.OpenURL.
		/// </summary>
		public static void AboutGoToGameWebsite()
		{
			string url = Localization.GetLocalizedText("#developer_website");
			if (!WebBuild())
			{
				Application.OpenURL(url);
			}
			else
			{
				Application.ExternalEval("window.open('" + url + "','_blank')");
			}
		}

		/// <summary>
		/// Opens the developer page for the detected store, or the developer website when no store
		/// is detected.
		/// </summary>
		public static void AboutGoToOtherGames()
		{
			GameAnalytics.ButtonMoreGames();
			Reviews.TypeOfStore storeType = Reviews.GetCurrentStoreType();
			if (storeType != Reviews.TypeOfStore.None)
			{
				Application.OpenURL(Localization.GetLocalizedText("#store_link_developer_" + storeType.ToString().ToLower()));
			}
			else // для браузера и тд - отдельная ссылка
			{
				string url = Localization.GetLocalizedText("#developer_website");
				if (!WebBuild())
				{
					Application.OpenURL(url);
				}
				else
				{
					Application.ExternalEval("window.open('" + url + "','_blank')");
				}
			}
		}
		
		/// <summary>
		/// Always false on Android; elsewhere follows Application.isShowingSplashScreen.
		/// </summary>
		public static bool ShowingSplashScreen()
		{
			bool showingSplashScreen = false;
			if (Application.platform != RuntimePlatform.Android)
			{
				showingSplashScreen = Application.isShowingSplashScreen;
			}
			return showingSplashScreen;
		}
	}
}
