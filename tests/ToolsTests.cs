/*
 * Checks the game's side channels: analytics events, the editor's cheat keys and debug console,
 * Escape, the mouse cursor and wheel. Most tests start on the start screen as the editor, unlock
 * levels with a cheat key and tap into the menu, then play or press keys. The console is read as
 * the on-screen text starting with "> ", so a hidden console reads as null. WaitForTheLevelEnd
 * treats the game being paused as the level's end, so it returns at once if the game is already
 * paused.
 */
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using WizardSwipe.Host;
using Xunit;

namespace WizardSwipe.Tests
{
	// Analytics, the editor's debug tools, Escape and the PC controls.
	public class ToolsTests : GameTest
	{
		// From the start screen to the menu with the editor's unlock key (L: 180 more levels, else W: one).
		private static void ToMenuWithLevelsUnlocked(KeyCode unlockKey)
		{
			// The key is pressed on the start screen, before the tap at 200,300 opens the menu.
			Scene.Key(unlockKey);
			Scene.Tap(200, 300);
		}

		// Waits, as the player does, until the wall falls and the level's results show (at most 100 s).
		private static void WaitForTheLevelEnd()
		{
			for (int i = 0; i < 100 && !Main.GamePaused; i++)
			{
				Scene.Frames(60);
			}
		}

		// The debug console's log, newest first.
		private static string ConsoleText()
		{
			// Null once the console is hidden or cleared, as the tests below check.
			return Scene.Texts().FirstOrDefault(t => t.StartsWith("> "));
		}

		[Fact]
		public void LaunchTutorialLevelResultAdPurchaseAndReviewReachAnalytics()
		{
			StartToStartScreen(RuntimePlatform.WindowsEditor);
			// Fixes the random seed so the level's monsters and its result come out the same each
			// run.
			UnityEngine.Random.seed = 1;
			ToMenuWithLevelsUnlocked(KeyCode.W);
			StartLevel(1);
			Scene.Frames(280);
			Vector3 monster = Camera.main.WorldToScreenPoint(Main.Monsters[0].transform.position);
			// Swipes upward along the first monster's screen column; the level still ends with 0
			// stars.
			Scene.Swipe(monster.x, 200, monster.x, 500);
			WaitForTheLevelEnd();
			Scene.Press(GuiSprite.ButtonActions.WatchAdDoubleGold);
			UnityPurchasing.PayForTests(true);
			Scene.Press(GuiSprite.ButtonActions.BackToMap);
			Scene.Press(GuiSprite.ButtonActions.TabBank);
			Scene.Press(GuiSprite.ButtonActions.InAppPurchaseGold2);
			Scene.Press(GuiSprite.ButtonActions.TabSettings);
			Scene.Press(GuiSprite.ButtonActions.SettingsReviewWindow);

			// Distinct keeps each event kind once, in order of first appearance.
			Assert.Equal(new[] { "FirstGameLaunch", "FinishTutorialStep", "CompleteLevel", "WatchAd", "BuyIap", "LeaveReview" }, Analytics.Events.Select(e => e.Key).Distinct());
			var level = Analytics.Events.Single(e => e.Key == "CompleteLevel").Value;
			Assert.Equal(1, level["level_number"]);
			Assert.Equal(0, level["stars"]);
			Assert.True((long)Analytics.Events.Single(e => e.Key == "WatchAd").Value["add_gold"] > 0);
			Assert.Equal("gold2", Analytics.Events.Single(e => e.Key == "BuyIap").Value["iap_type"]);
		}

		[Fact]
		public void CheatKeysWorkInTheStartScreenTheMenuAndALevelAndTheConsoleLogsThem()
		{
			StartToStartScreen(RuntimePlatform.WindowsEditor);
			Scene.Key(KeyCode.C);
			Scene.Key(KeyCode.H);
			Scene.Key(KeyCode.G);
			Assert.True(Shows("H — show Help"));
			Assert.StartsWith("> Add +2000000 gold! Current gold: 2000000", ConsoleText());

			ToMenuWithLevelsUnlocked(KeyCode.W);
			Scene.Key(KeyCode.F);
			Scene.Key(KeyCode.D);
			Assert.Equal(1000000, Save.Gold);
			// The two keys together leave 1000000 gold and every upgrade above level 0.
			Assert.DoesNotContain(0, Save.UpgradeProgress);

			StartLevel(1);
			Scene.Key(KeyCode.U);
			Scene.Key(KeyCode.L);
			Scene.Key(KeyCode.A);
			// Worked case: one W unlocked 2 levels, L adds 180, giving 182; A's 100 reward lifts
			// 1000000 to 1000100.
			Assert.Equal(new[] { 1000100L, 182 }, new[] { Save.Gold, Save.UnlockedLevels });
			Assert.All(Save.UpgradeProgress, p => Assert.Equal(0, p));
			Assert.All(new[] { "New 1 levels", "All upgrades maxed", "Decrease -1000000", "All upgrades reseted", "New 180 levels", "Reward = 100" }, m => Assert.Contains(m, ConsoleText()));

			// R resets gold and levels, and the second C hides the console.
			Scene.Key(KeyCode.R);
			Scene.Key(KeyCode.C);
			Assert.Equal(new[] { 0L, 1 }, new[] { Save.Gold, Save.UnlockedLevels });
			Assert.Null(ConsoleText());
		}

		[Fact]
		public void EscapeBacksOutTheCursorFollowsTheMouseAndTheWheelScrollsTheMap()
		{
			StartToStartScreen(RuntimePlatform.WindowsEditor);
			ToMenuWithLevelsUnlocked(KeyCode.L);
			// The cursor sits where the menu tap landed; compared in 2D because only x and y are
			// set by the tap.
			Assert.Equal((Vector2)Camera.main.ScreenToWorldPoint(new Vector3(200, 300)), (Vector2)Main.GuiCursor.transform.position);
			Scene.Frames(30);
			Assert.Contains("windows: rate the game", Scene.Show());
			Scene.Key(KeyCode.Escape);
			// Escape first closes the rate request shown over the menu.
			Assert.DoesNotContain("rate the game", Scene.Show());

			Assert.False(Shows("30-5"));
			// The map scrolls over the next frames; "30-5" is level 179, since each world is a
			// wall and five levels: 6 × 29 + 5.
			Scene.Wheel(-3);
			Scene.Frames(120);
			Assert.True(Shows("30-5"));

			// Each Escape backs out one layer: the level window, pause on, pause off, the results
			// to the menu, then quitting from the menu.
			Scene.Press(GuiSprite.ButtonActions.SelectLevelOnMap, "179");
			Scene.Key(KeyCode.Escape);
			Assert.False(Main.SelectLevelWindowActive);
			StartLevel(179);
			Scene.Key(KeyCode.Escape);
			Assert.True(Main.GamePaused);
			Scene.Key(KeyCode.Escape);
			Assert.False(Main.GamePaused);
			WaitForTheLevelEnd();
			Scene.Key(KeyCode.Escape);
			Assert.Equal(Main.GameStates.MainMenu, Main.GameState);
			Scene.Key(KeyCode.Escape);
			Assert.True(Application.QuitRequested);
		}

		[Fact]
		public void TutorialStepsAreReportedOnlyOnTheFirstGame()
		{
			StartToStartScreen(RuntimePlatform.WindowsEditor);
			ToMenuWithLevelsUnlocked(KeyCode.W);
			Scene.Wheel(-1); // down the map to the tutorial
			Scene.Frames(60);
			StartLevel(0);
			Assert.Equal(Main.GameStates.Game, Main.GameState);
			// Exactly one tutorial step event is recorded on this first game.
			Assert.Single(Analytics.Events, e => e.Key == "FinishTutorialStep");
		}

		[Fact]
		public void UnlockingPastAWorldWallBreaksTheWallAndReportsTheWorld()
		{
			StartToStartScreen(RuntimePlatform.WindowsEditor);
			for (int i = 0; i < 7; i++)
			{
				Scene.Key(KeyCode.W);
			}
			// Seven presses take 1 unlocked level to 8, past the wall at 6, whose progress entry
			// becomes 1 as it breaks.
			Assert.Equal(8, Save.UnlockedLevels);
			Assert.Equal(1, Save.LevelProgress[6]);
			Assert.Equal(2, Analytics.Events.Single(e => e.Key == "UnlockWorld").Value["world_number"]);
		}

		[Fact]
		public void TheConsoleShowsTheNewestLogFirstDropsTheOldestAndKeepsLoggingWhileHidden()
		{
			StartToStartScreen(RuntimePlatform.WindowsEditor);
			ToMenuWithLevelsUnlocked(KeyCode.W);
			Scene.Key(KeyCode.C);
			for (int i = 0; i < 100; i++)
			{
				DebugLogger.Log("line " + i + ": the wall still stands");
			}
			DebugLogger.LogError("the wall fell");
			Scene.Frames(2);
			string[] lines = ConsoleText().Split('\n');
			// Newest first, each entry followed by a blank line, with the error above the last
			// plain line.
			Assert.Equal(new[] { "> ERROR: the wall fell", "", "> line 99: the wall still stands" }, lines.Take(3));
			Assert.Contains("> line 86: the wall still stands", lines);
			Assert.DoesNotContain("> line 84: the wall still stands", lines);

			Scene.Press(GuiSprite.ButtonActions.DebugConsoleHide);
			Assert.Null(ConsoleText());
			DebugLogger.Log("hidden");
			Scene.Press(GuiSprite.ButtonActions.DebugConsoleHide);
			// The hide button toggles; a line logged while hidden is shown first when the console
			// opens again.
			Assert.StartsWith("> hidden", ConsoleText());
		}

		[Fact]
		public void TheConsoleFollowsThePointerWhileItsCapIsHeld()
		{
			StartToStartScreen(RuntimePlatform.WindowsEditor);
			ToMenuWithLevelsUnlocked(KeyCode.W);
			Scene.Key(KeyCode.C);
			StartLevel(1); // the console's buttons outlive the screen change
			GameObject console = GameObject.Find("Debug_Console(Clone)");

			// the cap is a strip along the top of the screen
			Scene.Swipe(100, 1260, 280, 900);
			// The tap after the swipe leaves the console where the swipe dropped it.
			Scene.Tap(600, 1000);
			GuiSpriteParent place = console.GetComponent<GuiSpriteParent>();
			// The swipe moved 180 right and 360 down; in screen widths that is 0.25 and -0.5, the
			// values a 720-wide screen gives.
			Assert.Equal(0.25f, place.XByWidth, 3);
			Assert.Equal(-0.5f, place.YByWidth, 3);
		}

		[Fact]
		public void EscapeClosesWhatIsOnTopBeforePausingOrQuitting()
		{
			StartToStartScreen();
			Scene.Key(KeyCode.Escape);
			// On the start screen Escape does nothing.
			Assert.Equal(Main.GameStates.StartScreen, Main.GameState);
			Scene.Tap(360, 900);
			Scene.Press(GuiSprite.ButtonActions.PauseGame);
			Scene.Press(GuiSprite.ButtonActions.QuitGame);
			Scene.Key(KeyCode.Escape);
			// With the quit dialog open over the pause, Escape closes only the dialog; the game
			// stays paused.
			Assert.Equal(new[] { false, true }, new[] { Main.DialogWindowActive, Main.GamePaused });

			Scene.Press(GuiSprite.ButtonActions.QuitGame);
			Scene.Press(GuiSprite.ButtonActions.DialogQuitGameYes);
			Scene.Press(GuiSprite.ButtonActions.TabSettings);
			Scene.Press(GuiSprite.ButtonActions.SettingsAboutOpen);
			Scene.Key(KeyCode.Escape);
			Scene.Press(GuiSprite.ButtonActions.ResetProgress);
			Scene.Key(KeyCode.Escape);
			// In the menu, Escape closes About and then the reset dialog, and neither press
			// requests quitting.
			Assert.True(Main.GuiAbout == null && !Main.DialogWindowActive && !Application.QuitRequested);
		}
	}
}
