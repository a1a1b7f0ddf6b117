using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using WizardSwipe.Host;
using Xunit;
using Actions = Assets.Scripts.GuiSprite.ButtonActions;
using Objective = Assets.Scripts.Balance.Objective;

namespace WizardSwipe.Tests
{
	// Level end, pause, the level map and the rate request; then the objective, star, balance and map rules under them.
	public class LevelFlowTests : GameTest
	{
		// A saved game (progress bits of the unlocked levels, gold, rate state) read back by a new start, up to the main menu.
		private void StartInMenu(long gold, int[] levelProgress, Reviews.GameRatedState rated = Reviews.GameRatedState.Rated, RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
		{
			Start(platform);
			// One progress entry per unlocked level, so the count must equal the list's length.
			Save.UnlockedLevels = levelProgress.Length;
			Save.LevelProgress = new List<int>(levelProgress);
			Save.Gold = gold;
			Save.GameRatedState = rated;
			// Written to disk so the second start below reads this progress back instead of the
			// defaults.
			Save.WriteOnDisk();
			StartToStartScreen(platform);
			Scene.Tap(360, 900);
			Scene.Frames(30);
		}

		// Seconds pass until the level ends: every monster on the field killed each second, or left to walk to the wall.
		private static void PlayUntilLevelEnds(bool killMonsters)
		{
			// At most 150 seconds, so a level that never ends cannot hang the test.
			for (int i = 0; i < 150 && !Main.LevelCompleted(); i++)
			{
				// The filter keeps every monster or none. ToList takes a copy, so the loop still
				// holds if a kill changes Main.Monsters.
				foreach (GameObject monster in Main.Monsters.Where(m => killMonsters).ToList())
				{
					monster.GetComponent<Monster>().Kill(true);
				}
				Scene.Frames(60);
			}
		}

		// The level cells the map shows now: level number and its picture.
		private static Dictionary<int, string> MapCells()
		{
			// Keyed by level number; ToDictionary throws if two cells carry the same level.
			return Main.GuiLevelMap.transform.FindChild("Levels").Cast<Transform>()
				.ToDictionary(c => c.GetComponent<GuiLevel>().Level, c => c.FindChild("Sprite").GetComponent<tk2dSprite>().CurrentSprite.name);
		}

		/// <summary>
		/// Leaving for the settings tab and coming back enters the levels tab again, where the rate
		/// request is checked.
		/// </summary>
		private static void BackToLevelsTab()
		{
			Scene.Press(Actions.TabSettings);
			Scene.Press(Actions.TabLevels);
			Scene.Frames(30);
		}

		[Fact]
		public void ALevelIsLostWhenTheWallFallsAndWonWithStarsGoldAndTheNextLevelSaved()
		{
			StartInMenu(0, new[] { 4, 0 });
			Assert.False(Scene.Press(Actions.SelectLevelOnMap, "3") || Scene.Press(Actions.SelectLevelOnMap, "-1")); // locked, and no wall here
			StartLevel(1);
			Player.Health = 1; // the first blow brings the wall down: the wave walks on
			PlayUntilLevelEnds(false);
			Assert.True(Shows("Defeat"));
			Assert.Equal(0, Player.Health);
			// A defeat unlocks nothing: still the tutorial and level 1.
			Assert.Equal(2, Save.UnlockedLevels);
			// Up to a minute for the survivors to leave the field.
			for (int i = 0; i < 60 && Main.Monsters.Count > 0; i++)
			{
				Scene.Frames(60);
			}
			Assert.Empty(Main.Monsters); // the survivors walked on past the fallen wall and out below the screen

			Scene.Press(Actions.RetryLevel);
			PlayUntilLevelEnds(true);
			Assert.True(Shows("Victory!"));
			Assert.True(Shows("New level unlocked!"));
			// 6 = 4 (objective one) + 2 (objective two); level 2 gets a new entry of 0.
			Assert.Equal(new[] { 4, 6, 0 }, Save.LevelProgress); // completed without damage, no frozen kills: two stars
			// The win also writes the unlocked count to PlayerPrefs: tutorial, level 1 and level
			// 2.
			Assert.Equal(3, PlayerPrefs.GetInt(Save.PlayerPrefsUnlockedLevels));
			// Two objectives done, each paying the level's objective reward on top of Player.Gold.
			long gold = Player.Gold + 2 * Balance.GetObjectiveRewardByLevelNumber(1);
			Assert.Equal(gold, Save.Gold);
			Assert.True(Shows("+" + Localization.GetSeparatedNumberLong(gold)));
			// A skipped ad pays nothing; only a finished one doubles the gold.
			UnityEngine.Advertisements.Advertisement.NextResult = UnityEngine.Advertisements.ShowResult.Skipped;
			Scene.Press(Actions.WatchAdDoubleGold);
			Assert.Equal(gold, Save.Gold);
			UnityEngine.Advertisements.Advertisement.NextResult = UnityEngine.Advertisements.ShowResult.Finished;
			Scene.Press(Actions.WatchAdDoubleGold);
			Assert.Equal(2 * gold, Save.Gold);

			Scene.Press(Actions.BackToMap);
			Assert.Equal(Main.MainMenuTabs.Levels, Main.MainMenuTab);
			// Level 2, at progress 0, shows the zero-star sprite.
			Assert.Equal("level_on_map_ground_complete_0", MapCells()[2]);
			StartLevel(2);
			Assert.False(Scene.Press(Actions.OpenUpgrades)); // the complete-level window's button shows when the level ends
			PlayUntilLevelEnds(false);
			Scene.Press(Actions.OpenUpgrades);
			Assert.Equal(Main.GameStates.MainMenu, Main.GameState);
			Assert.Equal(Main.MainMenuTabs.Upgrades, Main.MainMenuTab);
		}

		[Fact]
		public void PauseStopsTheLevelTurnsSoundAndMusicOffAndItsDialogsRestartOrQuitTheLevelAndLeavingTheAppPausesIt()
		{
			StartInMenu(0, new[] { 4, 0 });
			StartLevel(1);
			// Six seconds, so at least one monster is on the field.
			Scene.Frames(360);
			Scene.Press(Actions.PauseGame);
			Assert.True(Shows("Take no damage"));
			Vector3 walking = Main.Monsters[0].transform.position;
			Scene.Frames(60);
			// Paused: a second of frames moves nothing.
			Assert.Equal(walking, Main.Monsters[0].transform.position);
			Scene.Press(Actions.SoundOnOff);
			Scene.Press(Actions.MusicOnOff);
			Assert.Equal(0, Main.SoundSource.volume);
			Assert.Equal(0, Main.MusicObject.transform.Find("0").GetComponent<AudioSource>().volume);
			// The music volume is saved as it changes.
			Assert.Equal(0, PlayerPrefs.GetFloat(Save.PlayerPrefsMusicVolume));
			Scene.Press(Actions.ContinueGame);
			Scene.Frames(60);
			Assert.NotEqual(walking, Main.Monsters[0].transform.position);
			Scene.Key(KeyCode.Escape);
			Scene.Key(KeyCode.Escape); // paused and going on again on following frames
			Assert.False(Main.GamePaused);

			Scene.Press(Actions.PauseGame);
			Scene.Press(Actions.RestartGame);
			Assert.True(Shows("Restart the level?"));
			Scene.Press(Actions.DialogNo);
			Assert.False(Main.DialogWindowActive);
			// "No" closes only the dialog; the pause stays.
			Assert.True(Main.GamePaused);
			Scene.Press(Actions.RestartGame);
			Scene.Press(Actions.DialogRestartGameYes);
			Assert.False(Main.GamePaused);
			// Restarting goes back to wave 0 with an empty field.
			Assert.Equal(0, Main.CurrentWaveNumber);
			Assert.Empty(Main.Monsters);
			// Leaving the app pauses a running level.
			Scene.Leave();
			Assert.True(Main.GamePaused);
			Assert.False(Scene.Press(Actions.PauseGame)); // hidden while paused

			Scene.Press(Actions.QuitGame);
			Scene.Press(Actions.DialogQuitGameYes);
			Assert.Equal(Main.GameStates.MainMenu, Main.GameState);
			Assert.Equal(Main.MainMenuTabs.Levels, Main.MainMenuTab);
		}

		[Fact]
		public void TheMapShowsLevelsAndWallsStartsALevelFromItsWindowAndOpensAWallByStarsOrForGold()
		{
			// Stars: tutorial 1, level 1 (7) 3, level 2 (6) 2, levels 3 to 5 one each: 9.
			StartInMenu(0, new[] { 4, 7, 6, 4, 4, 4, 0 }); // world 1 done with 9 stars, its wall reached
			Dictionary<int, string> cells = MapCells();
			Assert.Equal("level_on_map_ground_wall", cells[6]);
			Assert.Equal("level_on_map_ground_locked", cells[7]);
			Assert.Equal(11, cells.Keys.Max()); // one locked and four hidden levels after the last unlocked
			Assert.True(Shows("New wall!"));
			// Dragging the map down brings level 1 in; progress 7 shows the three-star sprite.
			Scene.Swipe(360, 300, 360, 1100);
			Scene.Frames(60);
			Assert.Equal("level_on_map_ground_complete_3", MapCells()[1]);

			Scene.Press(Actions.SelectLevelOnMap, "2");
			Assert.True(Shows("Level 1-2"));
			Assert.True(Shows("New monster"));
			Assert.Single(Scene.Texts(), "2 100"); // only the third objective's reward: the first two are done
			Scene.Press(Actions.ChooseLevelNo);
			// 9 stars reach the wall's 6, so it opens with no dialog and unlocks level 7.
			Scene.Press(Actions.SelectLevelOnMap, "-1");
			Assert.False(Main.DialogWindowActive);
			// Seven entries plus the level behind the wall: 8, saved at once.
			Assert.Equal(8, PlayerPrefs.GetInt(Save.PlayerPrefsUnlockedLevels));
			Assert.Equal("level_on_map_ground_broken_wall", MapCells()[6]);
			StartLevel(2);
			Assert.Equal(Main.GameStates.Game, Main.GameState);
			Assert.Equal(2, Main.CurrentLevel);

			// Index 0 is the tutorial, 6, 12 and 18 are open walls (1), 24 the closed wall; every
			// other entry is 4.
			int[] fourWorlds = Enumerable.Range(0, 25).Select(l => l == 24 ? 0 : l % 6 == 0 && l > 0 ? 1 : 4).ToArray();
			StartInMenu(60000, fourWorlds); // 21 stars, the wall asks for 22
			Scene.Press(Actions.SelectLevelOnMap, "-1");
			Assert.True(Shows("Open the wall to the next"));
			// The gold price of this wall.
			Assert.True(Shows("58 500"));
			Scene.Press(Actions.UnlockWallForGold);
			// 60 000 less 58 500 leaves 1 500; the 25 entries plus the level behind the wall make
			// 26.
			Assert.Equal(1500, Save.Gold);
			Assert.Equal(26, Save.UnlockedLevels);
		}

		[Fact]
		public void TheRateRequestAsksAtTheSeventhLevelThenALastTimeAtTheNineteenthThenNever()
		{
			// The editor platform, so the cheat keys work; six entries, one short of the seventh
			// level.
			StartInMenu(0, new[] { 4, 4, 4, 4, 4, 0 }, Reviews.GameRatedState.NotRated, RuntimePlatform.WindowsEditor);
			Assert.False(Shows("Do you like the game?"));
			Scene.Key(KeyCode.W); // the editor's cheat: one more level unlocked
			BackToLevelsTab();
			Assert.True(Shows("Do you like the game?"));
			Assert.False(Shows("This request will not appear"));
			Scene.Press(Actions.RateGameNo);
			// The refusal is stored in PlayerPrefs at once.
			Assert.Equal((int)Reviews.GameRatedState.FirstRequestRefused, PlayerPrefs.GetInt(Save.PlayerPrefsGameRatedState));
			BackToLevelsTab();
			Assert.False(Shows("Do you like the game?"));

			Scene.Key(KeyCode.W);
			// L adds 180 more levels, taking the count past the nineteenth.
			Scene.Key(KeyCode.L);
			BackToLevelsTab();
			Assert.True(Shows("This request will not appear"));
			// Marked as all refused as it shows, before any answer.
			Assert.Equal(Reviews.GameRatedState.AllRequestsRefused, Save.GameRatedState);
			Scene.Press(Actions.RateGameYes);
			// "Yes" opens the game's website.
			Assert.Contains(Localization.GetLocalizedText("#game_website"), Application.OpenedUrls);
			BackToLevelsTab();
			Assert.False(Shows("Do you like the game?"));
		}

		[Fact]
		public void ObjectivesAreCheckedByTheirKindAndStarsCountTheCompletedOnesOutsideWalls()
		{
			Start();
			Scene.Frames(1);
			Main.CurrentLevel = 1; // complete the level, take no damage, kill 16 frozen monsters
			// Three objective states, all 0 (in progress).
			Main.ObjectivesCompleted = new int[3];
			Main.ObjectiveFrozenMonstersKilled = 15;
			// 15 frozen kills is one short of the 16 level 1 asks for.
			Assert.Equal(Main.ObjectiveState.InProgress, Main.CheckForObjectivesCompletedOrFailed(Objective.Ice_crusher));
			Main.ObjectiveFrozenMonstersKilled = 16;
			Assert.Equal(Main.ObjectiveState.Completed, Main.CheckForObjectivesCompletedOrFailed(Objective.Ice_crusher));
			Assert.NotEqual(Main.ObjectiveState.Completed, Main.CheckForObjectivesCompletedOrFailed(Objective.Ice_crusher)); // told once
			Main.ObjectiveDamageReceived = true;
			Assert.Equal(Main.ObjectiveState.Failed, Main.CheckForObjectivesCompletedOrFailed(Objective.Dont_receive_damage));
			// Fireball kills are not among level 1's objectives; asking for it reports Failed.
			Assert.Equal(Main.ObjectiveState.Failed, Main.CheckForObjectivesCompletedOrFailed(Objective.Kill_with_fireball));
			// Objective one still in progress, two failed (-1), three completed (2).
			Assert.Equal(new[] { 0, -1, 2 }, Main.ObjectivesCompleted);

			// Stars count the set bits of a progress value: 7 gives 3.
			Assert.Equal(new[] { 0, 1, 1, 2, 1, 2, 2, 3 }, Enumerable.Range(0, 8).Select(Main.GetStarsCountFromProgress));
			Save.LevelProgress = new List<int> { 4, 7, 6, 5, 3, 4, 1, 6, 0 }; // the tutorial, world 1, its open wall, 2-1, 2-2
			Save.UnlockedLevels = 9;
			// 1 (tutorial) + 3+2+2+2+1 (world 1) + 2 (2-1); the wall's 1 and 2-2's 0 add nothing.
			Assert.Equal(13, Main.CalculateProgressStars());
		}

		[Fact]
		public void BalanceGivesEachLevelItsObjectivesRewardAndEachWallItsCost()
		{
			Assert.Equal(new[] { Objective.Complete_tutorial }, Balance.GetObjectivesByLevelNumber(0));
			Assert.Equal(new[] { Objective.Complete_level, Objective.Dont_receive_damage, Objective.Ice_crusher }, Balance.GetObjectivesByLevelNumber(1));
			Assert.Equal(new[] { Objective.Complete_level, Objective.Perfect_aiming, Objective.Kill_with_pyroblast }, Balance.GetObjectivesByLevelNumber(3));
			Assert.Equal(Objective.Kill_with_windflaw, Balance.GetObjectivesByLevelNumber(26)[2]); // level 4 asks for frozen kills there
			// boss level 17: both spell objectives would be the pyroblast's, so the last moves on to the fireball
			Assert.Equal(new[] { Objective.Kill_boss, Objective.Kill_with_pyroblast, Objective.Kill_with_fireball }, Balance.GetObjectivesByLevelNumber(17));

			// The tutorial pays what the first Magic damage level costs.
			Assert.Equal(Upgrades.Cost(Upgrades.UpgradeType.Magic_damage, 1), Balance.GetObjectiveRewardByLevelNumber(0));
			Assert.Equal(2500, Balance.GetObjectiveRewardByLevelNumber(7)); // walls are not counted: level 7 is the sixth
			Assert.Equal(6, Balance.WallProgressRequirements(6)); // a star for the tutorial and each level of world 1
			Assert.Equal(36000, Balance.WallGoldRequirements(6));
			Assert.Equal(3001, Balance.WallProgressRequirements(1200)); // far worlds ask for every star: 3 for each of 1000 levels, 1 for the tutorial
		}

		[Fact]
		public void LevelProgressKeepsObjectiveOneInBitFourAndAWorldIsAWallAndFiveLevels()
		{
			// Objective one is bit 4, two is bit 2, three is bit 1; any state above 0 sets its
			// bit.
			Assert.Equal(4, LevelMap.LevelProgressFromObjectivesProgress(new[] { 2, 0, 0 }));
			Assert.Equal(5, LevelMap.LevelProgressFromObjectivesProgress(new[] { 2, -1, 1 }));
			Assert.Equal(6, LevelMap.LevelProgressFromObjectivesProgress(new[] { 1, 2, -1 }));
			Save.LevelProgress = new List<int> { 4, 5 };
			// Level 1's 5 = 4 + 1: objectives one and three.
			Assert.Equal(new[] { true, false, true }, new[] { 1, 2, 3 }.Select(o => LevelMap.ObjectiveComplete(1, o)));

			// 6 and 12 are walls.
			Assert.Equal(new[] { true, true, false, true, false }, new[] { 0, 5, 6, 7, 12 }.Select(LevelMap.IsLevel));
			// A wall opens its world: 6 to 11 is world 2, 12 starts world 3; world 1 is the
			// tutorial and levels 1 to 5.
			Assert.Equal(new[] { 1, 1, 2, 2, 2, 3 }, new[] { 0, 5, 6, 7, 11, 12 }.Select(LevelMap.WorldNumberByLevelNumber));
		}
	}
}
