using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using WizardSwipe.Host;
using Xunit;

namespace WizardSwipe.Tests
{
	public class GameplayTests : GameTest
	{
		private const float Tap = 900; // above the fort zone: the start screen's tap
		private const float ZoneY = 300; // a swipe starts in the fort zone (below 0.4 of the screen) and goes up
		private const float ThrowY = 700;

		// A new game past the tutorial with those levels unlocked and upgrades bought, started from the Levels tab.
		private void PlayLevel(int level, int progress = 0, params Upgrades.UpgradeType[] bought)
		{
			StartToStartScreen();
			UnityEngine.Random.seed = level;
			while (Save.UnlockedLevels <= level)
			{
				Save.OpenNewLevel();
			}
			foreach (Upgrades.UpgradeType upgrade in bought)
			{
				Upgrades.AddUpgradeProgress(upgrade, progress);
			}
			Scene.Tap(360, Tap);
			Scene.Press(GuiSprite.ButtonActions.SelectLevelOnMap, level.ToString());
			Scene.Press(GuiSprite.ButtonActions.ChooseLevelYes);
			Assert.Equal(level, Main.CurrentLevel);
		}

		// Where a player aims: the column of the lowest monster that can be hit.
		private static float LowestMonsterX()
		{
			GameObject target = Main.Monsters.Where(m => m.layer == 9).OrderBy(m => m.transform.position.y).FirstOrDefault();
			return target == null ? Screen.width * 0.5f : Camera.main.WorldToScreenPoint(target.transform.position).x;
		}

		private static string LastSpell()
		{
			return Main.Spells.Select(s => s.GetComponent<Spell>().TypeOfSpell.ToString()).LastOrDefault();
		}

		private static string Charges(string spell)
		{
			return Main.GuiGame.transform.Find("Spell_Panel/" + spell + "/Charges").GetComponent<TextMesh>().text;
		}

		[Fact]
		public void StartScreenTapOpensTheTutorialOnAFirstGameAndTheLevelsTabOnceALevelIsUnlocked()
		{
			StartToStartScreen();
			Scene.Tap(360, Tap);
			Assert.Equal(0, Main.CurrentLevel);
			Assert.True(Shows("Kill monsters with fireballs: 0/12"));

			Save.OpenNewLevel();
			Save.WriteOnDisk();
			StartToStartScreen();
			Scene.Tap(360, Tap);
			Assert.Equal(Main.GameStates.MainMenu, Main.GameState);
			Assert.Equal(Main.MainMenuTabs.Levels, Main.MainMenuTab);
		}

		[Fact]
		public void TutorialTeachesFireballPyroblastAndFrostblastThenItsPracticeCompletesLevelZeroAndUnlocksLevelOne()
		{
			StartToStartScreen();
			UnityEngine.Random.seed = 0;
			Scene.Tap(360, Tap);
			HashSet<string> seen = new HashSet<string>();
			for (int i = 0; i < 200 && !Main.GamePaused; i++)
			{
				seen.UnionWith(Scene.Texts().Concat(UnityEngine.Object.FindObjectsOfType<AnimatedHint>().Select(h => h.TypeOfHint.ToString())));
				float x = LowestMonsterX();
				Tutorial.TutorialSteps step = Main.CurrentTutorialStep;
				if (step == Tutorial.TutorialSteps.FrostblastShow || step == Tutorial.TutorialSteps.FrostblastPractice)
				{
					Scene.Press(GuiSprite.ButtonActions.SpellFrostblast, ((int)x).ToString());
					Scene.Frames(70);
				}
				Scene.Swipe(x, ZoneY, x, ThrowY, step == Tutorial.TutorialSteps.PyroblastShow || step == Tutorial.TutorialSteps.PyroblastPractice ? 30 : 0);
				Scene.Frames(20);
			}
			Assert.Subset(seen, new HashSet<string> { "ThrowFireball", "Kill monsters with fireballs: 0/12", "CastPyroblast", "Cast pyroblasts: 0/8", "CastFrostblast", "Cast frostblasts: 0/3" });
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<AnimatedHint>());
			Assert.True(Shows("New level unlocked!"));
			Assert.Equal(2, PlayerPrefs.GetInt(Save.PlayerPrefsUnlockedLevels));
		}

		[Fact]
		public void InTheFortZoneASwipeThrowsAFireballAHoldAPyroblastAndTheSpellPanelCastsTheSpellsBought()
		{
			PlayLevel(1, 1, Upgrades.UpgradeType.Thunderstorm_charges, Upgrades.UpgradeType.Windflaw_charges, Upgrades.UpgradeType.Acidcloud_charges);
			Scene.Tap(360, Tap);
			Assert.True(Shows("Touch here to cast spells"));
			Assert.Empty(Main.Spells);

			Scene.Swipe(360, ZoneY, 360, ThrowY);
			Assert.Equal("Fireball", LastSpell());
			Assert.True(Player.Mana < Player.MaxMana);
			Scene.Swipe(200, ZoneY, 200, ThrowY, 30);
			Assert.Equal("Pyroblast", LastSpell());
			foreach (string spell in new[] { "Thunderstorm", "Windflaw", "Acidcloud", "Frostblast" })
			{
				Assert.Equal("1", Charges(spell));
				Scene.Press((GuiSprite.ButtonActions)Enum.Parse(typeof(GuiSprite.ButtonActions), "Spell" + spell));
				Assert.Equal("0", Charges(spell));
				Assert.Equal(spell == "Thunderstorm" ? "Pyroblast" : spell, LastSpell());
			}

			List<GameObject> before = Main.Spells.ToList();
			Scene.Press(GuiSprite.ButtonActions.SpellFrostblast);
			Assert.Empty(Main.Spells.Except(before));
			Scene.Frames(9 * 60);
			Assert.Equal("1", Charges("Frostblast"));
		}

		[Fact]
		public void ALevelsWavesWalkToTheWallAndBringTheBossWhileCastersCastAndSpellsKillForGoldAndCombos()
		{
			PlayLevel(11, 25, (Upgrades.UpgradeType[])Enum.GetValues(typeof(Upgrades.UpgradeType)));
			float armor = Player.Armor;
			GameObject walker = null;
			for (int i = 0; i < 100 && walker == null; i++)
			{
				Scene.Frames(10);
				walker = Main.Monsters.FirstOrDefault(m => m.layer == 9 && m.transform.position.y < 1);
			}
			float y = walker.transform.position.y;
			Scene.Press(GuiSprite.ButtonActions.SpellWindflaw);
			Assert.True(walker.transform.position.y > y); // pushed back
			for (int i = 0; i < 100 && Player.Armor == armor; i++)
			{
				Scene.Frames(10);
			}
			Assert.True(Player.Armor < armor);

			int combo = 0;
			HashSet<string> seen = new HashSet<string>();
			for (int i = 0; i < 1000 && !Main.LevelCompleted(); i++)
			{
				seen.UnionWith(Scene.Texts().Concat(Main.Monsters.Select(m => m.name.Replace("(Clone)", ""))));
				combo = Math.Max(combo, Main.CurrentCombo);
				int x = (int)LowestMonsterX();
				GuiSprite.ButtonActions spell = GuiSprite.ButtonActions.SpellFrostblast + i % 4;
				if (UltimateSpells.CanBeCasted((Spell.TypesOfSpell)Enum.Parse(typeof(Spell.TypesOfSpell), spell.ToString().Substring(5))))
				{
					Scene.Press(spell, x.ToString());
				}
				Scene.Swipe(x, ZoneY, x, ThrowY, i % 3 == 0 ? 30 : 0);
				Scene.Frames(10);
			}
			Assert.True(Shows("Victory!"));
			Assert.Subset(seen, new HashSet<string> { "Wave 2/7", "Wave 7/7", "Boss_skeleton_twin_warrior", "Projectile_throwing_axe", "Summoned_skeleton_warrior", "Summoned_skull_red" });
			Assert.All(seen.Where(n => Enum.IsDefined(typeof(Monster.TypeOfMonster), n)), n => Assert.InRange(Monster.GetMonsterTier((Monster.TypeOfMonster)Enum.Parse(typeof(Monster.TypeOfMonster), n)), -1, 10));
			Assert.True(Player.Gold > 0 && combo >= 2);
			Assert.True(Main.ObjectiveFrozenMonstersKilled > 0 && Main.ObjectivePyroblastMonstersKilled > 0 && Main.ObjectiveAcidcloudMonstersKilled > 0);
		}
	}
}
