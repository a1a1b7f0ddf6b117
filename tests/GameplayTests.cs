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
		private void PlayLevel(int level, int progress, params Upgrades.UpgradeType[] bought)
		{
			StartToStartScreen();
			UnityEngine.Random.seed = level + 1;
			while (Save.UnlockedLevels <= level)
			{
				Save.OpenNewLevel();
			}
			foreach (Upgrades.UpgradeType upgrade in bought)
			{
				Upgrades.AddUpgradeProgress(upgrade, progress);
			}
			Scene.Tap(360, Tap);
			StartLevel(level);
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

		private static Color Borders()
		{
			return Main.GuiDamageBorders.transform.Find("Borders").GetComponent<tk2dSlicedSprite>().color;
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

			Scene.Swipe(360, ZoneY, 700, ZoneY + 60); // thrown sideways: it leaves the game past the screen's edge
			GameObject sideways = Main.Spells.Last();
			Scene.Frames(60);
			Assert.DoesNotContain(sideways, Main.Spells);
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
			Assert.True(Player.Gold > 0 && combo >= 2);
			Assert.True(Main.ObjectiveFrozenMonstersKilled > 0 && Main.ObjectivePyroblastMonstersKilled > 0 && Main.ObjectiveAcidcloudMonstersKilled > 0);
		}

		[Theory]
		[InlineData(Spell.TypesOfSpell.Fireball, Upgrades.UpgradeType.Fire_damage)]
		[InlineData(Spell.TypesOfSpell.Pyroblast, Upgrades.UpgradeType.Fire_damage)]
		[InlineData(Spell.TypesOfSpell.Frostblast, Upgrades.UpgradeType.Freeze_damage)]
		[InlineData(Spell.TypesOfSpell.Thunderstorm, Upgrades.UpgradeType.Lightning_damage)]
		[InlineData(Spell.TypesOfSpell.Windflaw, Upgrades.UpgradeType.Air_damage)]
		[InlineData(Spell.TypesOfSpell.Acidcloud, Upgrades.UpgradeType.Acid_damage)]
		public void SpellDamageGrowsWithMagicDamageAndItsOwnElementsUpgrade(Spell.TypesOfSpell spell, Upgrades.UpgradeType element)
		{
			Start();
			foreach (Upgrades.UpgradeType other in new[] { Upgrades.UpgradeType.Fire_damage, Upgrades.UpgradeType.Freeze_damage, Upgrades.UpgradeType.Lightning_damage, Upgrades.UpgradeType.Air_damage, Upgrades.UpgradeType.Acid_damage })
			{
				Save.UpgradeProgress[(int)other] = 1;
			}
			Save.UpgradeProgress[(int)Upgrades.UpgradeType.Magic_damage] = 2; // +50%
			Save.UpgradeProgress[(int)element] = 3; // +30%
			Assert.Equal(100 * 1.5f * 1.3f, Spell.DamageAfterUpgrades(100, Spell.ElementBySpell(spell)), 3);
		}

		[Fact]
		public void ManaRegeneratesUpToItsUpgradedMaximumAndAPyroblastIsThrownOnlyOnFullMana()
		{
			PlayLevel(1, 1, Upgrades.UpgradeType.Fireball_cooldown);
			Assert.Equal(80, Player.MaxMana, 3);
			Player.Mana = 0;
			Scene.Frames(6);
			Assert.Equal(45, Player.Mana, 3); // 450 a second
			Scene.Frames(6);
			Assert.Equal(80, Player.Mana, 3);

			Player.StartCastingSpell(Spell.TypesOfSpell.Pyroblast, false);
			Player.Mana = 79;
			Player.Throw_Spell();
			Assert.Empty(Main.Spells);
			Player.StartCastingSpell(Spell.TypesOfSpell.Pyroblast, false);
			Player.Mana = 80;
			Player.Throw_Spell();
			Assert.Equal("Pyroblast", LastSpell());
			Assert.Equal(0, Player.Mana, 3);
		}

		[Fact]
		public void WallDamageTakesArmorThenHealthWithTheirBordersUntilTheWallFallsButNotInTheTutorial()
		{
			StartToStartScreen();
			Scene.Tap(360, Tap);
			Player.DamageWall(1000, 0);
			Assert.Equal(1, Player.Health);

			PlayLevel(1, 1, Upgrades.UpgradeType.Armor);
			Player.DamageWall(15, 0);
			Scene.Frames(5);
			Assert.Equal(new[] { 5f, 100f, Main.ColorDamageBordersBlock.r }, new[] { Player.Armor, Player.Health, Borders().r });
			Player.DamageWall(15, 0);
			Scene.Frames(5);
			Assert.Equal(new[] { 0f, 90f, Main.ColorDamageBordersBlood.r }, new[] { Player.Armor, Player.Health, Borders().r });
			Assert.True(Shows("-15") && Shows(" 90/100"));
			Player.DamageWall(90, 0);
			Scene.Frames(1);
			Assert.True(Shows("Defeat"));
		}

		[Theory]
		[InlineData(4, 5, Monster.TypeOfMonster.None, Monster.TypeOfMonster.Skeleton_wizard_purple)]
		[InlineData(5, 7, Monster.TypeOfMonster.Boss_skull, Monster.TypeOfMonster.None)]
		[InlineData(10, 4, Monster.TypeOfMonster.None, Monster.TypeOfMonster.Skeleton_king)]
		[InlineData(11, 7, Monster.TypeOfMonster.Boss_skeleton_twin_warrior, Monster.TypeOfMonster.None)]
		public void ALevelHasItsWavesOfMonstersUpToItsTierThenOnBossLevelsItsBoss(int level, int waves, Monster.TypeOfMonster boss, Monster.TypeOfMonster newMonster)
		{
			Start();
			Scene.Frames(1);
			Main.GameState = Main.GameStates.Game;
			Main.CurrentLevel = level;
			Main.CurrentLevelFeatures = Balance.GetLevelFeaturesByLevelNumber(level);
			LevelGeneration.GenerateLevel();
			while (!LevelGeneration.LevelOver)
			{
				LevelGeneration.LevelWaveTime = 0;
				LevelGeneration.WaitSpawnMonsters();
			}
			Assert.Equal(waves, Main.CurrentWaveNumber);
			Assert.Equal(newMonster, MonsterClassification.MonsterByTier(Balance.ActualLevelNumber(level)));
			List<Monster.TypeOfMonster> spawned = Main.SpawningMonsters.Select(m => m.MonsterType).ToList();
			Assert.All(spawned.Where(m => m != boss), m => Assert.InRange(Monster.GetMonsterTier(m), 0, Balance.ActualLevelNumber(level)));
			Assert.Equal(boss != Monster.TypeOfMonster.None, spawned.Last() == boss);
		}

		[Fact]
		public void LevelFeaturesGiveTheirBonusesToTheLevelsMonstersAndTheMenusParadeIsPlain()
		{
			Start();
			Scene.Frames(1);
			Main.GameState = Main.GameStates.Game;
			Main.CurrentLevel = 1; // monsters at 0.75 of their strength
			Main.CurrentLevelFeatures = new List<Balance.LevelFeature> { Balance.LevelFeature.Increase_health, Balance.LevelFeature.Decrease_gold, Balance.LevelFeature.Immune_frost, Balance.LevelFeature.Health_regen };
			LevelGeneration.GenerateLevel();
			Assert.Equal(new[] { 1.5f, 0.6667f, 0.5f, 20f, 1f, 1f }, new[] { LevelGeneration.LevelFeatureBonusHealth, LevelGeneration.LevelFeatureBonusGold, LevelGeneration.LevelFeatureBonusImmuneFrost, LevelGeneration.LevelFeatureBonusHealthRegen, LevelGeneration.LevelFeatureBonusDamage, LevelGeneration.LevelFeatureBonusImmuneFire });
			LevelGeneration.SpawnMonsterImmediately(Monster.TypeOfMonster.Skeleton_warrior, Vector2.zero);
			Monster prefab = ((GameObject)Resources.Load("Monsters/Skeleton_warrior")).GetComponent<Monster>();
			Assert.Equal(prefab.MaxHealth * 1.5f * 0.75f, Main.Monsters[0].GetComponent<Monster>().MaxHealth, 3);
			Main.GameState = Main.GameStates.MainMenu;
			LevelGeneration.GenerateLevel();
			Assert.Equal(new[] { 1f, 1f, 1f, 0f }, new[] { LevelGeneration.LevelFeatureBonusHealth, LevelGeneration.LevelFeatureBonusGold, LevelGeneration.LevelFeatureBonusImmuneFrost, LevelGeneration.LevelFeatureBonusHealthRegen });
		}
	}
}
