/*
 * Keeps the player's progress and settings in static fields and copies them to and from Unity
 * PlayerPrefs. ReadFromDisk fills the fields from stored keys. It falls back to SetDefaultProgress
 * when no save exists, when the stored save is still flagged as a first game, or when its version
 * differs from SaveVersionCurrent. WriteOnDisk writes every field back and flushes. OpenNewLevel
 * grows the level list in memory only. LevelProgress is created only by ReadFromDisk or
 * SetDefaultProgress, so one of them must run before WriteOnDisk or OpenNewLevel touches the list.
 */
using static Assets.Scripts.Reviews;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
	public class Save
	{
		/************** CHANGE ONLY ON OPENING OF NEW REGION OR MANUAL BALANCE CHANGE ******************/
		private const int SaveVersionCurrent = 3;
		/***********************************************************/

		// first_game
		public static int FirstGame = 0;
		/// <summary>
		/// Stored under first_game: 0 means a real save already exists, and 1 means the fields
		/// still hold fresh defaults.
		/// </summary>
		public const int NotFirstGameConst = 0;
		public const int FirstGameConst = 1;
		// save_version
		// history_gold
		public static Int64 HistoryGold;
		// history_time_played
		public static float TimePlayedFromLastSave;
		/// <summary>
		/// Holds only whole units of play time; the fractional remainder stays in
		/// TimePlayedFromLastSave until a later save moves it over.
		/// </summary>
		public static int HistoryTimePlayed;
		// gold
		public static Int64 Gold;
		// last_level
		public static int LastLevel;
		// unlocked_levels
		public static int UnlockedLevels;
		// level_progress
		public static List<int> LevelProgress;
		// upgrade_progress__X
		public static int[] UpgradeProgress = new int[Main.CountEnum<Upgrades.UpgradeType>()];
		// sound_volume
		public static float SoundVolume;
		// music_volume
		public static float MusicVolume;
		// locale
		public static int Locale;
		// shared_facebook
		public static int SharedFacebook;
		// shared_twitter
		public static int SharedTwitter;
		// game_rated_state
		public static GameRatedState GameRatedState;
		// cache_iap_prices
		public static string[] CacheIapPrices = new string[Main.CountEnum<IapPurchaser.IapPurchaseType>()];

		//player prefs
		public const string PlayerPrefsFirstGame = "first_game";
		public const string PlayerPrefsSaveVersion = "save_version";
		public const string PlayerPrefsHistoryGold = "history_gold";
		public const string PlayerPrefsHistoryTimePlayed = "history_time_played";
		public const string PlayerPrefsGold = "gold";
		public const string PlayerPrefsUnlockedLevels = "unlocked_levels";
		public const string PlayerPrefsLastLevel = "last_level";
		/// <summary>
		/// The level index is appended directly, so level 0 is stored under level_progress__0_0 and
		/// level 1 under level_progress__0_1.
		/// </summary>
		public const string PlayerPrefsLevelProgress = "level_progress__0_";
		public const string PlayerPrefsUpgradeProgress = "upgrade_progress__";
		public const string PlayerPrefsSoundVolume = "sound_volume";
		public const string PlayerPrefsMusicVolume = "music_volume";
		public const string PlayerPrefsLocale = "locale";
		public const string PlayerPrefsSharedFacebook = "shared_facebook";
		public const string PlayerPrefsSharedTwitter = "shared_twitter";
		public const string PlayerPrefsGameRatedState = "game_rated_state";
		/// <summary>
		/// Each IAP type's enum name is appended to this prefix, as with the upgrade keys.
		/// </summary>
		public const string PlayerPrefsCacheIapPrices = "cache_iap_prices__";

		public static void WriteOnDisk()
		{
			// If memory holds fresh defaults but PlayerPrefs already holds a non-first-game save,
			// that save is loaded first, so writing the defaults does not overwrite it.
			if (FirstGame == FirstGameConst && PlayerPrefs.HasKey(PlayerPrefsFirstGame) && PlayerPrefs.GetInt(PlayerPrefsFirstGame) == NotFirstGameConst)
			{
				DebugLogger.Log("Found old save from Cloud. Loading save...");
				FirstGame = NotFirstGameConst;
				ReadFromDisk();
			}

			// Set again here because ReadFromDisk can call SetDefaultProgress, which switches the
			// flag back to first game.
			FirstGame = NotFirstGameConst;
			PlayerPrefs.SetInt(PlayerPrefsFirstGame, NotFirstGameConst);
			PlayerPrefs.SetInt(PlayerPrefsSaveVersion, SaveVersionCurrent);
			// The 64-bit counters are stored as decimal strings, because PlayerPrefs only offers
			// int, float and string setters and an int could overflow.
			PlayerPrefs.SetString(PlayerPrefsHistoryGold, HistoryGold.ToString());
			// Only the whole part is moved into the history. For example, 12.7 adds 12 and leaves
			// 0.7 to carry into the next save.
			HistoryTimePlayed += Mathf.FloorToInt(TimePlayedFromLastSave);
			TimePlayedFromLastSave -= Mathf.FloorToInt(TimePlayedFromLastSave);
			PlayerPrefs.SetInt(PlayerPrefsHistoryTimePlayed, HistoryTimePlayed);
			PlayerPrefs.SetString(PlayerPrefsGold, Gold.ToString());
			PlayerPrefs.SetInt(PlayerPrefsLastLevel, LastLevel);
			PlayerPrefs.SetInt(PlayerPrefsUnlockedLevels, UnlockedLevels);
			// Writes exactly UnlockedLevels entries, so LevelProgress must hold at least that
			// many.
			for (int i = 0; i < UnlockedLevels; i++)
			{
				PlayerPrefs.SetInt(PlayerPrefsLevelProgress + i, LevelProgress[i]);
			}

			for (int i = 0; i < UpgradeProgress.Length; i++)
			{
				// The key uses the enum member's name. Renaming an UpgradeType member changes its
				// key, and the old value then reads back as GetInt's default of 0.
				PlayerPrefs.SetInt(PlayerPrefsUpgradeProgress + ((Upgrades.UpgradeType)i), UpgradeProgress[i]);
			}

			PlayerPrefs.SetFloat(PlayerPrefsSoundVolume, SoundVolume);
			PlayerPrefs.SetFloat(PlayerPrefsMusicVolume, MusicVolume);
			PlayerPrefs.SetInt(PlayerPrefsLocale, Locale);
			PlayerPrefs.SetInt(PlayerPrefsSharedFacebook, SharedFacebook);
			PlayerPrefs.SetInt(PlayerPrefsSharedTwitter, SharedTwitter);
			PlayerPrefs.SetInt(PlayerPrefsGameRatedState, (int)GameRatedState);

			for (int i = 0; i < CacheIapPrices.Length; i++)
			{
				PlayerPrefs.SetString(PlayerPrefsCacheIapPrices + ((IapPurchaser.IapPurchaseType)i), CacheIapPrices[i]);
			}

			// Flushes the values set above to persistent storage.
			PlayerPrefs.Save();
		}

		public static void ReadFromDisk()
		{
			// A missing key or a stored first-game flag means there is no real save to load.
			if (!PlayerPrefs.HasKey(PlayerPrefsFirstGame) || PlayerPrefs.GetInt(PlayerPrefsFirstGame) == FirstGameConst)
			{
				SetDefaultProgress();
				return;
			}

			var saveVersion = PlayerPrefs.GetInt(PlayerPrefsSaveVersion);
			// Only an exact version match is loaded. Any other value, including 0 from a missing
			// key, resets all progress.
			if (saveVersion == SaveVersionCurrent)
			{
				HistoryGold = Convert.ToInt64(PlayerPrefs.GetString(PlayerPrefsHistoryGold));
				// The unsaved fraction of play time is not persisted, so loading starts it at
				// zero.
				TimePlayedFromLastSave = 0;
				HistoryTimePlayed = PlayerPrefs.GetInt(PlayerPrefsHistoryTimePlayed);
				Gold = Convert.ToInt64(PlayerPrefs.GetString(PlayerPrefsGold));
				LastLevel = PlayerPrefs.GetInt(PlayerPrefsLastLevel);
				UnlockedLevels = PlayerPrefs.GetInt(PlayerPrefsUnlockedLevels);
				// Rebuilt so that its count equals UnlockedLevels, which WriteOnDisk and
				// OpenNewLevel depend on.
				LevelProgress = new List<int>();
				for (int i = 0; i < UnlockedLevels; i++)
				{
					LevelProgress.Add(PlayerPrefs.GetInt(PlayerPrefsLevelProgress + i));
				}

				for (int i = 0; i < UpgradeProgress.Length; i++)
				{
					UpgradeProgress[i] = PlayerPrefs.GetInt(PlayerPrefsUpgradeProgress + ((Upgrades.UpgradeType)i));
				}

				SoundVolume = PlayerPrefs.GetFloat(PlayerPrefsSoundVolume);
				MusicVolume = PlayerPrefs.GetFloat(PlayerPrefsMusicVolume);
				Locale = PlayerPrefs.GetInt(PlayerPrefsLocale);
				SharedFacebook = PlayerPrefs.GetInt(PlayerPrefsSharedFacebook);
				SharedTwitter = PlayerPrefs.GetInt(PlayerPrefsSharedTwitter);
				GameRatedState = (GameRatedState)PlayerPrefs.GetInt(PlayerPrefsGameRatedState);

				for (int i = 0; i < CacheIapPrices.Length; i++)
				{
					CacheIapPrices[i] = PlayerPrefs.GetString(PlayerPrefsCacheIapPrices + ((IapPurchaser.IapPurchaseType)i));
				}
			}
			else
			{
				DebugLogger.Log("Old version of save (" + saveVersion + "). Version must be " + SaveVersionCurrent + ". Loading default progress.");
				SetDefaultProgress();
			}
		}

		public static void SetDefaultProgress()
		{
			DebugLogger.Log("Set default progress");
			// Marking the state as a first game lets the next WriteOnDisk check for an existing
			// stored save before overwriting it.
			FirstGame = FirstGameConst;
			HistoryGold = 0;
			TimePlayedFromLastSave = 0;
			HistoryTimePlayed = 0;
			Gold = 0;
			LastLevel = 0;
			// A new game starts with one unlocked level whose progress is 0.
			UnlockedLevels = 1;
			LevelProgress = new List<int>();
			for (int i = 0; i < UnlockedLevels; i++)
			{
				LevelProgress.Add(0);
			}

			for (int i = 0; i < UpgradeProgress.Length; i++)
			{
				UpgradeProgress[i] = 0;
			}
			SoundVolume = 1;
			MusicVolume = 1;
			// The locale is taken from Localization.GetCurrentLocale rather than a fixed value.
			Locale = (int)Localization.GetCurrentLocale();
			SharedFacebook = 0;
			SharedTwitter = 0;
			GameRatedState = GameRatedState.NotRated;

			for (int i = 0; i < CacheIapPrices.Length; i++)
			{
				CacheIapPrices[i] = string.Empty;
			}
		}

		public static void OpenNewLevel()
		{
			// Adds a zero progress entry alongside the counter, keeping LevelProgress.Count equal
			// to UnlockedLevels.
			UnlockedLevels++;
			LevelProgress.Add(0);
		}
	}
}
