/*
 * Drives the game through its main menu and checks what each button changes in the saved state.
 * Each scene test calls Start, then ToMenu to wait out the intro and seed gold and one unlocked
 * level before the start screen's tap, then presses buttons through Scene and reads back Save,
 * Main and the on-screen text via Shows. The last tests call Upgrades, Balance and Localization
 * directly, with no menu, to pin costs, caps and number formatting. Where a test calls Start a
 * second time, it checks what the first run left on disk.
 */
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.Purchasing;
using WizardSwipe.Host;
using Xunit;
using Action = Assets.Scripts.GuiSprite.ButtonActions;
using Upgrade = Assets.Scripts.Upgrades.UpgradeType;

namespace WizardSwipe.Tests
{
	// The main menu and what it leads to: tabs, upgrades, bank, settings, music and saving.
	public class MenuTests : GameTest
	{
		// After the intro, a game past the tutorial (level 1 unlocked) with this gold: the start screen's tap opens the menu.
		private static void ToMenu(long gold)
		{
			// Waits out the intro first, so the save fields set below are what the menu shows once
			// the tap at 360,900 leaves the start screen.
			Scene.Frames(IntroFrames);
			Save.UnlockedLevels = 2;
			// Keeps one progress entry per unlocked level, as the other tests' saves do: the fresh
			// save's entry plus an empty one for level 1.
			Save.LevelProgress.Add(0);
			Save.Gold = gold;
			Scene.Tap(360, 900);
		}

		/// <summary>
		/// Drops Scene.Press's result; a test that must know whether a button answered calls
		/// Scene.Press itself and asserts on the bool.
		/// </summary>
		private static void Press(Action action, string argument = null)
		{
			Scene.Press(action, argument);
		}

		/// <summary>
		/// Every music AudioSource under the music object, playing or not; the music tests pick out
		/// the one that plays.
		/// </summary>
		private static AudioSource[] MusicSources()
		{
			return Main.MusicObject.GetComponentsInChildren<AudioSource>();
		}

		[Fact]
		public void TheFourTabsShowTheirPagesAndTheUpgradesTabIsHighlightedWhileGoldBuysAnUpgrade()
		{
			Start();
			ToMenu(1000);
			GameObject highlight = Main.GuiMainMenu.transform.Find("Tab_Upgrades_Highlight").gameObject;
			// The highlight is on from the start: 1000 gold covers Magic_damage's first level,
			// which costs exactly 1000.
			Assert.True(Shows("1-1") && highlight.activeSelf);

			Press(Action.TabUpgrade);
			// "0/10" is an upgrade counter on the upgrades page; the highlight goes off while that
			// tab itself is open.
			Assert.True(Shows("0/10") && !Shows("1-1") && !highlight.activeSelf);
			Press(Action.TabBank);
			Assert.True(Shows("Share") && !Shows("0/10"));
			Press(Action.TabSettings);
			Assert.True(Shows("Language: English") && !Shows("Share"));
			Press(Action.TabLevels);
			Assert.True(Shows("1-1") && !Shows("Language"));
		}

		[Fact]
		public void AnUpgradeWindowShowsTheUpgradeAndGoldBuysItUnlessItsRequirementOrTheGoldIsMissing()
		{
			Start();
			ToMenu(5000);
			Press(Action.TabUpgrade);
			// Penetration still needs Magic_damage, so the Yes below buys nothing and the window
			// stays open.
			Press(Action.SelectUpgrade, "Penetration");
			Assert.True(Shows("Requires: Magic Damage"));
			Press(Action.UpgradeYes);
			Press(Action.TabBank); // blocked under the window
			Press(Action.UpgradeNo);
			// The window closed on No, so its Yes button no longer answers.
			Assert.False(Scene.Press(Action.UpgradeYes));
			Assert.Equal(5000, Save.Gold);
			Assert.Equal(Main.MainMenuTabs.Upgrades, Main.MainMenuTab);

			Press(Action.SelectUpgrade, "Magic_damage");
			// Worked case: the first level costs 1000, so buying it leaves 5000 - 1000 = 4000 and
			// the window moves on to the next cost, 2000.
			Assert.True(Shows("All spells deal more damage.\n\nFirst level: +25%") && Shows("1 000"));
			Press(Action.UpgradeYes);
			Assert.True(Shows("Now: +25%. Next: +50%") && Shows("2 000"));
			Assert.Equal(4000, Save.Gold);
			Press(Action.UpgradeNo);

			Press(Action.SelectUpgrade, "Penetration");
			Assert.False(Shows("Requires"));
			// The requirement is met now, but Penetration costs 5000 against 4000 gold, so Yes
			// sends the player to the bank instead of buying.
			Press(Action.UpgradeYes);
			Assert.Equal(Main.MainMenuTabs.Bank, Main.MainMenuTab);
			Assert.Equal(4000, Save.Gold);
			Assert.Equal(new[] { 1, 0 }, new[] { Save.UpgradeProgress[(int)Upgrade.Magic_damage], Save.UpgradeProgress[(int)Upgrade.Penetration] });
		}

		[Fact]
		public void TheBankSellsGoldOnlyWhenTheStorePaysAndSharingRewardsOnce()
		{
			Start(RuntimePlatform.Android);
			UnityPurchasing.Prices["gold2"] = "1,99 €";
			ToMenu(0);
			Press(Action.TabBank);
			Assert.True(Shows("1,99 €") && Shows("$4.99")); // the test's price, the store's own for the others
			// The store stub does not pay yet, so this purchase adds no gold.
			Press(Action.InAppPurchaseGold5);
			Assert.False(Scene.Press(Action.RestorePurchases)); // the bank shows no restore row
			Assert.Equal(0, Save.Gold);

			// From here purchases succeed: gold2 adds 200000 to the empty purchase.
			UnityPurchasing.PayForTests(true);
			Press(Action.InAppPurchaseGold2);
			Assert.Equal(200000, Save.Gold);
			Assert.True(Shows("You purchased"));

			// Sharing opens one page and, after the frames pass, adds a 5000 reward: 200000
			// becomes 205000.
			Press(Action.ShareFacebook);
			Scene.Frames(40);
			Assert.StartsWith("https://www.facebook.com/sharer/", Application.OpenedUrls.Single());
			Assert.True(Shows("205 000") && Shows("Reward"));
			Assert.False(Scene.Press(Action.ShareFacebook)); // only the "received" row now
			Press(Action.ShareFreeFacebook);
			Scene.Frames(40);
			// The free share pays nothing more: the reward is given once.
			Assert.Equal(205000, Save.Gold);
		}

		[Fact]
		public void SettingsSwitchSoundChooseALanguageOpenTheLinksAndResetProgressThroughTheDialog()
		{
			Start(RuntimePlatform.Android);
			ToMenu(5000);
			Press(Action.TabSettings);
			Press(Action.SoundOnOff);
			Assert.Equal(0, Main.SoundSource.volume);
			// Turning sound off both zeroes the sound source and switches the button to its off
			// picture.
			Assert.True(Main.GuiSettings.transform.Find("Button_Sound/Button_Sound_Off_Pic").gameObject.activeSelf);

			Press(Action.OpenLocalesWindow);
			Press(Action.LanguageGerman);
			Press(Action.CloseLocalesWindow);
			Assert.True(Shows("Sprache (Language): Deutsch"));
			Press(Action.TabLevels);
			Press(Action.SelectLevelOnMap, "1");
			// The chosen language reaches the level window's objectives, not only the settings
			// page.
			Assert.True(Shows("Level abschließen") && Shows("Keinen Schaden nehmen"));
			Press(Action.ChooseLevelNo);
			Press(Action.TabSettings);

			Press(Action.SettingsAboutOpen);
			Press(Action.SettingsAboutMoreGames);
			Press(Action.SettingsAboutVisitWebsite);
			Press(Action.SettingsAboutClose);
			Press(Action.SettingsReviewWindow);
			Assert.True(Shows("Das Spiel bei Google Play"));
			Press(Action.SettingsReviewWindowStore);
			// Links open in press order: more games, website, then the store; closing About and
			// opening the review window open none.
			Assert.Equal(new[] { "http://games-studio.example/googleplay/developer", "http://games-studio.example", "https://play.google.com/store/apps/details?id=com.galnolia.wizardswipe" }, Application.OpenedUrls);

			Press(Action.ResetProgress);
			Assert.True(Shows("Gesamten Fortschritt"));
			Press(Action.DialogResetProgressYes);
			Assert.Equal(0, Save.Gold);
			Assert.Equal(1, Save.UnlockedLevels);
			// Resetting also puts the language back to English, besides clearing gold and levels.
			Assert.True(Shows("Language: English"));
		}

		[Fact]
		public void ProgressGoldUpgradesSettingsAndCachedPricesSurviveARestart()
		{
			Start(RuntimePlatform.Android);
			// Only the first run sets this price; the second run must find it in Save's price
			// cache.
			UnityPurchasing.Prices["gold100"] = "99,99 €";
			ToMenu(1500);
			Press(Action.TabBank);
			Press(Action.TabUpgrade);
			Press(Action.SelectUpgrade, "Magic_damage");
			Press(Action.UpgradeYes);
			Press(Action.UpgradeNo);
			Press(Action.TabSettings);
			Press(Action.MusicOnOff);

			// Nothing is written explicitly here; the second Start sees only what the first run
			// saved on its own.
			Start(RuntimePlatform.Android);
			Scene.Frames(IntroFrames);
			Assert.Equal("99,99 €", Save.CacheIapPrices[(int)IapPurchaser.IapPurchaseType.gold100]);
			Scene.Tap(360, 900);
			Assert.Equal(Main.GameStates.MainMenu, Main.GameState);
			// 1500 gold less the 1000 for Magic_damage's first level leaves 500.
			Assert.Contains("500", Scene.Texts());
			Assert.Equal(1, Save.UpgradeProgress[(int)Upgrade.Magic_damage]);
			Assert.Equal(0, Save.MusicVolume);
		}

		[Fact]
		public void TheMenuPlaysTheMenuMusicALevelTheBattleMusicAndTheMusicSwitchSilencesBothSources()
		{
			Start();
			ToMenu(0);
			// Exactly one music source plays in the menu, and it carries the menu clip.
			Assert.Equal("Main_menu", MusicSources().Single(s => s.isPlaying).clip.name);
			Press(Action.TabSettings);
			Press(Action.MusicOnOff);
			Assert.All(MusicSources(), s => Assert.Equal(0, s.volume));

			Press(Action.TabLevels);
			StartLevel(1);
			AudioSource playing = MusicSources().Single(s => s.isPlaying);
			Assert.Equal("Battle_start", playing.clip.name);
			// The battle music starts silent because the music setting stayed off from the menu.
			Assert.Equal(0, playing.volume);
			Press(Action.PauseGame);
			Press(Action.MusicOnOff);
			// Switching music back on in the pause window raises every source, not only the
			// playing one.
			Assert.All(MusicSources(), s => Assert.Equal(0.5f, s.volume));
		}

		[Fact]
		public void BoughtUpgradesSetTheWallManaArmorAndSpellChargesOfALevel()
		{
			Start();
			ToMenu(0);
			// Set after the menu opens but before the level starts, so the level reads them when
			// it begins.
			Save.UpgradeProgress[(int)Upgrade.Max_health] = 2;
			Save.UpgradeProgress[(int)Upgrade.Fireball_cooldown] = 1;
			Save.UpgradeProgress[(int)Upgrade.Armor] = 1;
			Save.UpgradeProgress[(int)Upgrade.Windflaw_charges] = 1;
			Press(Action.TabLevels);
			StartLevel(1);
			Assert.Equal(new[] { 120f, 80, 20 }, new[] { Player.MaxHealth, Player.MaxMana, Player.Armor });
			// Frostblast has a charge with no upgrade bought, Windflaw's comes from its upgrade,
			// and Acidcloud has none.
			Assert.Equal(new[] { 1, 1, 0 }, new[] { UltimateSpells.MaxCharges(Spell.TypesOfSpell.Frostblast), UltimateSpells.MaxCharges(Spell.TypesOfSpell.Windflaw), UltimateSpells.MaxCharges(Spell.TypesOfSpell.Acidcloud) });
		}

		[Fact]
		public void UpgradeCostsMaximaAndWhatGoldCanBuy()
		{
			// Magic_damage's costs for levels 1 to 4 rise 1000, 2000, 3000, 5000.
			Assert.Equal(new[] { 1000, 2000, 3000, 5000 }, Enumerable.Range(1, 4).Select(p => Upgrades.Cost(Upgrade.Magic_damage, p)));
			Assert.Equal(5000, Upgrades.Cost(Upgrade.Penetration, 1));

			// A fresh array sized by the enum's member count clears every upgrade.
			Save.UpgradeProgress = new int[Main.CountEnum<Upgrade>()];
			// Asking for 2 Penetration levels stores only 1, its cap, while Magic_damage takes 30
			// and is still not maxed.
			Upgrades.AddUpgradeProgress(Upgrade.Penetration, 2);
			Upgrades.AddUpgradeProgress(Upgrade.Magic_damage, 30);
			Assert.Equal(new[] { 1, 30 }, new[] { Save.UpgradeProgress[(int)Upgrade.Penetration], Save.UpgradeProgress[(int)Upgrade.Magic_damage] });
			Assert.True(Upgrades.MaxUpgraded(Upgrade.Penetration) && !Upgrades.MaxUpgraded(Upgrade.Magic_damage));
			// A capped upgrade's icon shows "done/max"; Magic_damage shows its bare level.
			Assert.Equal(new[] { "1/1", "30" }, new[] { Upgrades.IconText(Upgrade.Penetration), Upgrades.IconText(Upgrade.Magic_damage) });

			Save.UpgradeProgress = new int[Main.CountEnum<Upgrade>()];
			Save.Gold = 999;
			// The bound is inclusive: 999 buys nothing, 1000 buys Magic_damage's first level.
			Assert.False(Upgrades.Buyable(Upgrade.Magic_damage) || Upgrades.AtLeastOneUpgradeBuyable());
			Save.Gold = 1000;
			Assert.True(Upgrades.Buyable(Upgrade.Magic_damage) && Upgrades.AtLeastOneUpgradeBuyable());
		}

		[Fact]
		public void TheUpgradeCostCurveRunsFromTheFirstToTheLastLevelsCost()
		{
			// Costs run from 15000 at level 1 to 500000 at level 10 but only 93000 at level 5, far
			// below a straight line's midpoint, so most of the rise comes late.
			Assert.Equal(15000, Balance.UpgradeCost(1, 10, 15, 500));
			Assert.Equal(93000, Balance.UpgradeCost(5, 10, 15, 500));
			Assert.Equal(500000, Balance.UpgradeCost(10, 10, 15, 500));
			// With -1 as the second argument, level 3 costs 45000, three times the first level's
			// 15000.
			Assert.Equal(45000, Balance.UpgradeCost(3, -1, 15, 500));
		}

		[Fact]
		public void AFirstGameStartsFromDefaultProgressAndAnOlderSaveVersionIsReplacedByIt()
		{
			Start();
			// Defaults: one unlocked level, no gold, full sound and music volume, English.
			Assert.Equal(new object[] { 1, 0L, 1f, 1f, (int)Localization.Languages.en }, new object[] { Save.UnlockedLevels, Save.Gold, Save.SoundVolume, Save.MusicVolume, Save.Locale });
			Save.Gold = 700;
			Save.WriteOnDisk();
			// Marking the save as version 2 makes the next Start discard it, so the 700 gold is
			// gone.
			PlayerPrefs.SetInt(Save.PlayerPrefsSaveVersion, 2);

			Start();
			Assert.Equal(0, Save.Gold);
		}

		[Fact]
		public void TextsComeInTheChosenLanguageLinesBreakBetweenWordsAndDigitsGroupByThree()
		{
			// Loads the texts directly, with no scene started.
			Localization.LoadLocalizationKeys();
			Save.Locale = (int)Localization.Languages.de;
			Assert.Equal("Sprache wählen", Localization.GetLocalizedText("#settings_choose_language"));

			// Width 11 fits "Fire spells" exactly; lines break only between words.
			Assert.Equal("Fire spells\ndeal more\ndamage.", Localization.AddLineBreaks("Fire spells deal more damage.", 11));
			// Breaks already in the text are kept, and a line shorter than the width gets none.
			Assert.Equal("Objective:\n\nnone", Localization.AddLineBreaks("Objective:\n\nnone", 30));
			// Digits group by three with spaces, a minus sign stays in front, and the true flag
			// uses non-breaking spaces instead.
			Assert.Equal(new[] { "999", "1 000", "-1 234 567", "2\u00A0500\u00A0000" }, new[] { Localization.GetSeparatedNumber(999), Localization.GetSeparatedNumber(1000), Localization.GetSeparatedNumberLong(-1234567), Localization.GetSeparatedNumberLong(2500000, true) });
		}
	}
}
