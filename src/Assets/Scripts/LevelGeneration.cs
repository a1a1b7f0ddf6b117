/*
 * Decides which monsters enter, when and where. GenerateLevel, run before a level or the menu
 * parade, resets the wave count, builds the monster list from all tiers up to the level's actual
 * number, sets the feature multipliers and the first countdown. WaitSpawnMonsters subtracts
 * Time.deltaTime from LevelWaveTime on each call and, at zero, queues a monster, a tutorial
 * skeleton or a whole wave into Main.SpawningMonsters through CreateMonster;
 * CreateMonstersFromPool later instantiates that queue and empties it. LevelOver, LevelWaveTime
 * and the LevelFeatureBonus values are static and public, shared with other code.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
	public class LevelGeneration : MonoBehaviour
	{
		private const float SpawnHeightAboveScreen = 1f;
		private const float WaveMonstersSpacingY = 1f;
		private const float SpawnScreenPartMinX = 0.1f;
		private const float SpawnScreenPartMaxX = 0.9f;
		private const float MenuMonsterInterval = 4f;

		/// <summary>
		/// Set once the last wave is queued; from then on WaitSpawnMonsters returns at once and its
		/// countdown stops.
		/// </summary>
		public static bool LevelOver;
		public static float LevelWaveTime;

		/// <summary>
		/// Defaults that SetLevelFeatureBonuses restores before applying a level's features: 1 for
		/// each multiplier, 0 for health regeneration.
		/// </summary>
		public static float LevelFeatureBonusGold = 1f;
		public static float LevelFeatureBonusDamage = 1f;
		public static float LevelFeatureBonusSpeed = 1f;
		public static float LevelFeatureBonusHealth = 1f;
		public static float LevelFeatureBonusImmuneFire = 1f;
		public static float LevelFeatureBonusImmuneFrost = 1f;
		public static float LevelFeatureBonusImmuneAir = 1f;
		public static float LevelFeatureBonusImmuneAcid = 1f;
		public static float LevelFeatureBonusImmuneLightning = 1f;
		public static float LevelFeatureBonusHealthRegen = 0f;

		/// <summary>
		/// RandomLevelMonster indexes this list, so it must hold at least one type whenever a
		/// monster is picked.
		/// </summary>
		private static List<Monster.TypeOfMonster> _levelMonsters = new List<Monster.TypeOfMonster>();
		private static Monster.TypeOfMonster _levelBoss = Monster.TypeOfMonster.None;

		public static void GenerateLevel()
		{
			LevelOver = false;
			Main.CurrentWaveNumber = 0;
			_levelBoss = Monster.TypeOfMonster.None;

			if (Main.GameState == Main.GameStates.Game)
			{
				int actualLevelNumber = Balance.ActualLevelNumber(Main.CurrentLevel);
				Main.CurrentMaximumWaves = Balance.MaximumWaves(actualLevelNumber);
				_levelMonsters = MonstersUpToTier(actualLevelNumber);
				SetLevelFeatureBonuses(Main.CurrentLevelFeatures);
				if (Main.CurrentLevelFeatures.Contains(Balance.LevelFeature.Boss))
				{
					_levelBoss = Balance.BossOfLevel(Main.CurrentLevel);
				}
				// The first countdown is two wave intervals long: with a WaveInterval of 3 the
				// first wave comes after 6 seconds.
				LevelWaveTime = 2f * Balance.WaveInterval; // the level title goes first
			}
			else // the parade behind the start screen and the menus
			{
				// UnlockedLevels - 1 is the last unlocked level, so the parade shows monsters up
				// to the tier the player has reached.
				_levelMonsters = MonstersUpToTier(Balance.ActualLevelNumber(Save.UnlockedLevels - 1));
				SetLevelFeatureBonuses(new List<Balance.LevelFeature>());
				LevelWaveTime = MenuMonsterInterval;
			}
		}

		public static void WaitSpawnMonsters(bool menu = false)
		{
			if (LevelOver)
			{
				return;
			}
			LevelWaveTime -= Time.deltaTime;
			// Overshoot below zero is dropped: the next countdown is set afresh, not reduced by
			// the leftover.
			if (LevelWaveTime > 0f)
			{
				return;
			}

			if (menu)
			{
				CreateMonster(RandomLevelMonster(), PositionAboveScreen(0f), false);
				LevelWaveTime = MenuMonsterInterval;
			}
			else if (Main.CurrentLevel == 0)
			{
				if (Tutorial.SpawningMonsters)
				{
					Monster.TypeOfMonster monsterType = Monster.TypeOfMonster.Tutorial_skeleton_warrior_moving;
					// The integer Random.Range excludes its maximum, so this is 0 or 1: an even
					// chance of runner or warrior.
					if (Random.Range(0, 2) == 0)
					{
						monsterType = Monster.TypeOfMonster.Tutorial_skeleton_runner_moving;
					}
					CreateMonster(monsterType, PositionAboveScreen(0f), false);
				}
				// The countdown restarts even when Tutorial.SpawningMonsters is false, so the flag
				// is checked again every WaveInterval.
				LevelWaveTime = Balance.WaveInterval;
			}
			else
			{
				Main.CurrentWaveNumber++;
				float waveLength = Balance.RandomWaveLength();
				// A wave holds one monster per WaveInterval of its length: a length of 10 with an
				// interval of 3 gives 3.33, rounded to 3 monsters.
				int monstersCount = Mathf.RoundToInt(waveLength / Balance.WaveInterval);
				for (int i = 0; i < monstersCount; i++)
				{
					CreateMonster(RandomLevelMonster(), PositionAboveScreen(i * WaveMonstersSpacingY), false);
				}

				Color titleColor = Main.ColorLevelTitleNewWave;
				// Reaching the level's last wave ends spawning; a boss, if the level has one,
				// comes alone at the top middle and the title takes the boss colour.
				if (Main.CurrentWaveNumber >= Main.CurrentMaximumWaves)
				{
					LevelOver = true;
					if (_levelBoss != Monster.TypeOfMonster.None)
					{
						Vector3 top = Camera.main.ScreenToWorldPoint(new Vector3(0.5f * Screen.width, Screen.height, 0f));
						CreateMonster(_levelBoss, new Vector2(top.x, top.y + SpawnHeightAboveScreen), false);
						titleColor = Main.ColorLevelTitleBoss;
					}
				}
				Main.ShowLevelTitle(Main.WaveNumberName(), titleColor);
				// The next wave is queued once this one's length has passed.
				LevelWaveTime = waveLength;
			}
		}

		public static void CreateMonster(Monster.TypeOfMonster monsterType, Vector2 position, bool moveInGroup)
		{
			Main.SpawningMonsters.Add(new SpawningMonster(monsterType, position, moveInGroup));
		}

		public static void CreateMonstersFromPool()
		{
			for (int i = 0; i < Main.SpawningMonsters.Count; i++)
			{
				SpawnMonsterImmediately(Main.SpawningMonsters[i].MonsterType, Main.SpawningMonsters[i].Position, Main.SpawningMonsters[i].MoveInGroup);
			}
			// The loop rereads Count each pass, so entries added while it runs are spawned too
			// before the queue is cleared.
			Main.SpawningMonsters.Clear();
		}

		public static void SpawnMonsterImmediately(Monster.TypeOfMonster monsterType, Vector2 position, bool moveInGroup = false)
		{
			// The prefab is found by the enum name under Resources/Monsters, so each type needs a
			// prefab of exactly that name.
			GameObject monster = Instantiate(Resources.Load("Monsters/" + monsterType)) as GameObject;
			monster.transform.position = new Vector3(position.x, position.y, 0f);
			monster.GetComponent<Monster>().Spawn(moveInGroup);
			Main.Monsters.Add(monster);
		}

		public static Vector2 PositionAboveScreen(float addY)
		{
			// X falls between 10% and 90% of the width: 72 to 648 pixels on a 720-pixel screen.
			float x = Random.Range(SpawnScreenPartMinX, SpawnScreenPartMaxX) * Screen.width;
			Vector3 top = Camera.main.ScreenToWorldPoint(new Vector3(x, Screen.height, 0f));
			return new Vector2(top.x, top.y + SpawnHeightAboveScreen + addY);
		}

		private static Monster.TypeOfMonster RandomLevelMonster()
		{
			return _levelMonsters[Random.Range(0, _levelMonsters.Count)];
		}

		private static List<Monster.TypeOfMonster> MonstersUpToTier(int tier)
		{
			List<Monster.TypeOfMonster> result = new List<Monster.TypeOfMonster>();
			for (int i = 0; i < MonsterClassification.MonstersTiers.Length; i++)
			{
				// Tier -1 marks a type with no monster (None), which is never picked; the enum
				// value of each type is its index here.
				if (MonsterClassification.MonstersTiers[i] >= 0 && MonsterClassification.MonstersTiers[i] <= tier)
				{
					result.Add((Monster.TypeOfMonster)i);
				}
			}
			return result;
		}

		private static void SetLevelFeatureBonuses(List<Balance.LevelFeature> features)
		{
			LevelFeatureBonusGold = 1f;
			LevelFeatureBonusDamage = 1f;
			LevelFeatureBonusSpeed = 1f;
			LevelFeatureBonusHealth = 1f;
			LevelFeatureBonusImmuneFire = 1f;
			LevelFeatureBonusImmuneFrost = 1f;
			LevelFeatureBonusImmuneAir = 1f;
			LevelFeatureBonusImmuneAcid = 1f;
			LevelFeatureBonusImmuneLightning = 1f;
			LevelFeatureBonusHealthRegen = 0f;

			// A later feature overrides an earlier one on the same bonus: Increase_gold followed
			// by Decrease_gold leaves the decrease.
			for (int i = 0; i < features.Count; i++)
			{
				switch (features[i])
				{
				case Balance.LevelFeature.Increase_gold: LevelFeatureBonusGold = Balance.LevelFeatureKoefIncreaseGold; break;
				case Balance.LevelFeature.Decrease_gold: LevelFeatureBonusGold = Balance.LevelFeatureKoefDecreaseGold; break;
				case Balance.LevelFeature.Increase_damage: LevelFeatureBonusDamage = Balance.LevelFeatureKoefIncreaseDamage; break;
				case Balance.LevelFeature.Decrease_damage: LevelFeatureBonusDamage = Balance.LevelFeatureKoefDecreaseDamage; break;
				case Balance.LevelFeature.Increase_speed: LevelFeatureBonusSpeed = Balance.LevelFeatureKoefIncreaseSpeed; break;
				case Balance.LevelFeature.Decrease_speed: LevelFeatureBonusSpeed = Balance.LevelFeatureKoefDecreaseSpeed; break;
				case Balance.LevelFeature.Increase_health: LevelFeatureBonusHealth = Balance.LevelFeatureKoefIncreaseHealth; break;
				case Balance.LevelFeature.Decrease_health: LevelFeatureBonusHealth = Balance.LevelFeatureKoefDecreaseHealth; break;
				case Balance.LevelFeature.Immune_fire: LevelFeatureBonusImmuneFire = Balance.LevelFeatureKoefImmuneFire; break;
				case Balance.LevelFeature.Immune_frost: LevelFeatureBonusImmuneFrost = Balance.LevelFeatureKoefImmuneFrost; break;
				case Balance.LevelFeature.Immune_air: LevelFeatureBonusImmuneAir = Balance.LevelFeatureKoefImmuneAir; break;
				case Balance.LevelFeature.Immune_acid: LevelFeatureBonusImmuneAcid = Balance.LevelFeatureKoefImmuneAcid; break;
				case Balance.LevelFeature.Immune_lightning: LevelFeatureBonusImmuneLightning = Balance.LevelFeatureKoefImmuneLightning; break;
				case Balance.LevelFeature.Health_regen: LevelFeatureBonusHealthRegen = Balance.LevelFeatureKoefHealthRegen; break;
				}
			}
		}
	}
}
