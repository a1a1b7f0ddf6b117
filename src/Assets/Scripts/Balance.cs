/*
 * Computes a game's difficulty, reward and display values from a level number: monster strength
 * and loot scale, objective sets and their target counts, level features with their text and
 * color, upgrade and wall costs, wave counts and lengths, and the boss for a level. Most
 * level-dependent methods first map the raw level through ActualLevelNumber, which drops one
 * number per six raw levels. They then pick objectives, features and wave counts by modular cycles
 * over that result. All members are static and hold no mutable state, so calls can come in any
 * order; the only direct use of Random is in RandomWaveLength.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts
{
	/// <summary>
	/// Has no instance fields and serves only as a container for constants, enums and static
	/// methods.
	/// </summary>
	public struct Balance
	{
		public const float
			MinDamage = 1f;

		public const int
			ObjectiveComboCount = 4;

		/// <summary>
		/// Target count for a spell-kill objective. It interpolates between the objective's min and
		/// max count over its difficulty range, then multiplies by the wave count for the level.
		/// Example, Kill_with_fireball at level 101: the clamp gives 101, delta = 100/199 ≈ 0.503,
		/// and 8 + (int)(8 × 0.503) = 12. MaximumWaves(101) = 7, so the target is 84.
		/// </summary>
		public static int ObjectiveDifficultyScaledNumber (int level, Objective objectiveType)
		{
			int min=0, max=0, minCount = 0, maxCount=0;
			float maxWaves = 1f;

			// Only the six spell-kill objectives set a range here; any other objective leaves min,
			// max and both counts at zero.
			switch (objectiveType)
			{
			case Objective.Ice_crusher:
				minCount = ObjectiveIceCrushedMonstersCountMin;
				maxCount = ObjectiveIceCrushedMonstersCountMax;
				min = ObjectiveIceCrushedMinDifficultyLevel;
				max = ObjectiveIceCrushedMaxDifficultyLevel;
				maxWaves = MaximumWaves (level);
				break;
			case Objective.Kill_with_fireball:
				minCount = ObjectiveKillWithFireballMonstersCountMin;
				maxCount = ObjectiveKillWithFireballMonstersCountMax;
				min = ObjectiveKillWithFireballMinDifficultyLevel;
				max = ObjectiveKillWithFireballMaxDifficultyLevel;
				maxWaves = MaximumWaves (level);
				break;
			case Objective.Kill_with_pyroblast:
				minCount = ObjectiveKillWithPyroblastMonstersCountMin;
				maxCount = ObjectiveKillWithPyroblastMonstersCountMax;
				min = ObjectiveKillWithPyroblastMinDifficultyLevel;
				max = ObjectiveKillWithPyroblastMaxDifficultyLevel;
				maxWaves = MaximumWaves (level);
				break;
			case Objective.Kill_with_windflaw:
				minCount = ObjectiveKillWithWindflawMonstersCountMin;
				maxCount = ObjectiveKillWithWindflawMonstersCountMax;
				min = ObjectiveKillWithWindflawMinDifficultyLevel;
				max = ObjectiveKillWithWindflawMaxDifficultyLevel;
				maxWaves = MaximumWaves (level);
				break;
			case Objective.Kill_with_acidcloud:
				minCount = ObjectiveKillWithAcidcloudMonstersCountMin;
				maxCount = ObjectiveKillWithAcidcloudMonstersCountMax;
				min = ObjectiveKillWithAcidcloudMinDifficultyLevel;
				max = ObjectiveKillWithAcidcloudMaxDifficultyLevel;
				maxWaves = MaximumWaves (level);
				break;
			case Objective.Kill_with_thunderstorm:
				minCount = ObjectiveKillWithThunderstormMonstersCountMin;
				maxCount = ObjectiveKillWithThunderstormMonstersCountMax;
				min =ObjectiveKillWithThunderstormMinDifficultyLevel;
				max = ObjectiveKillWithThunderstormMaxDifficultyLevel;
				maxWaves = MaximumWaves (level);
				break;
			}

			// Clamping keeps delta within 0..1, so levels past the maximum get the max count and
			// levels below the minimum get the min count.
			float delta = (float)(Mathf.Clamp (level, min, max) - min) / (float)(max - min);
			// The cast truncates, so the count rises in whole steps rather than smoothly.
			int result = minCount + (int)((maxCount - minCount) * delta);
			result = (int)(result * maxWaves);
			return result;
		}

		public static string ObjectiveProgressText (int currentProgress, int level, Objective objectiveType)
		{
			// Yields text such as "3/84", with the target recomputed on each call.
			return currentProgress + "/" + ObjectiveDifficultyScaledNumber(level, objectiveType);
		}

		/// <summary>
		/// Level 0 is fixed at 1. Otherwise the scale is 0.5 plus 0.25 per actual level, so level 1
		/// gives 0.75, level 3 gives 1.25 and level 7 (actual 6) gives 2.0.
		/// </summary>
		public static float MonsterStrengthScale (int level)
		{
			if (level == 0) {
				return 1f;
			} else {
				return 0.5f + ActualLevelNumber(level) * 0.25f;
			}
		}

		public static float MonsterLootDropScale (int level)
		{
			// Needs no level 0 case because ActualLevelNumber(0) is 0, which gives exactly 1;
			// level 7 gives 2.5.
			return 1f + ActualLevelNumber(level) * 0.25f;
		}

		/// <summary>
		/// The result is a coefficient times UpgradeCostPerLevel. With maxProgress -1 the
		/// coefficient is linear in progress. Otherwise it follows a 2.25-power curve from
		/// minLevelOfCost at progress 1 to maxLevelOfCost at progress maxProgress. Example: min 1,
		/// max 10, maxProgress 5, progress 3 gives (2/4)^2.25 ≈ 0.210, and 9 × 0.210 truncates to
		/// 1, so the coefficient is 2 and the cost 2000.
		/// </summary>
		public static int UpgradeCost (int progress, int maxProgress, int minLevelOfCost, int maxLevelOfCost)
		{
			int result = 0;
			int costCoef = 0;
			float exponent = 2.25f;
			if (maxProgress == -1)
			{
				// With no cap the cost grows without bound: progress 4 with minLevelOfCost 3 gives
				// coefficient 12, cost 12000.
				costCoef = progress * minLevelOfCost;
			}
			else
			{
				// An exponent above 1 keeps early steps close to the minimum and makes the last
				// steps climb steeply.
				costCoef = minLevelOfCost + (int)((maxLevelOfCost - minLevelOfCost) * Mathf.Pow ((float)(progress - 1) / (float)(maxProgress - 1), exponent));
			}
			result = costCoef * UpgradeCostPerLevel;
			return result;
		}

		/// <summary>
		/// The range runs from 1 + a to 1 + 3a, where a is the actual level number, and the
		/// position in the range grows by 1/99 per six raw levels. Example, level 60: a = 50, range
		/// 51..151, position 9/99, and 100 × 0.0909 truncates to 9, giving 60.
		/// </summary>
		public static int WallProgressRequirements (int levelNumber)
		{
			int min = 1 + (levelNumber - levelNumber / 6);
			int max = 1 + (levelNumber - levelNumber / 6) * 3;
			// Integer division runs before the double division. Below level 6 this gives -1/99,
			// but a is at most 5 there, so the product stays above -1 and truncates to 0, leaving
			// min.
			double posInRange = (levelNumber / 6 - 1) / 99d;
			// At level 600 the position reaches exactly 1; beyond that it is capped, so the result
			// stays at max.
			if (posInRange > 1d)
			{
				posInRange = 1d;
			}

			int result = min + (int)((max - min) * posInRange);
			return result;
		}

		public static int WallGoldRequirements (int levelNumber)
		{

			// Fifteen times the previous level's objective reward: level 2 uses level 1's reward
			// of 2000, giving 30000. Level 1 rests on level 0's reward, which comes from the
			// upgrade cost.
			int result = GetObjectiveRewardByLevelNumber (levelNumber - 1) * 15;
			return result;
		}

		public static Terrain.TerrainType GetTerrainByWorldNumber (int worldNumber)
		{
			// Ignores worldNumber; every world gets Standard.
			Terrain.TerrainType result = Terrain.TerrainType.Standard;
			return result;
		}

		/// <summary>
		/// Builds three objectives from the position in each six-level block. Offsets 1, 2 and 4
		/// pair Complete_level with Dont_receive_damage, and offset 3 uses Perfect_aiming. Offset 5
		/// has Kill_boss plus two spell-kill objectives. Each spell objective is chosen from the
		/// actual level number.
		/// </summary>
		public static Objective[] GetObjectivesByLevelNumber (int levelNumber)
		{
			Objective[] objectives = new Objective[3];
			// When levelNumber is a non-zero multiple of 6, no branch below runs and all three
			// entries keep the default 0, Complete_level.
			if (levelNumber != 0)
			{
				int levelOffset = levelNumber % 6;
				if (levelOffset == 1)
				{
					objectives[0] = Objective.Complete_level;
					objectives[1] = Objective.Dont_receive_damage;
					objectives[2] = KillWithSpellObjective(ActualLevelNumber(levelNumber), -1);
				}
				else if (levelOffset == 2)
				{
					objectives[0] = Objective.Complete_level;
					objectives[1] = Objective.Dont_receive_damage;
					objectives[2] = KillWithSpellObjective(ActualLevelNumber(levelNumber), -1);
				}
				else if (levelOffset == 3)
				{
					objectives[0] = Objective.Complete_level;
					objectives[1] = Objective.Perfect_aiming;
					objectives[2] = KillWithSpellObjective(ActualLevelNumber(levelNumber), -1);
				}
				else if (levelOffset == 4)
				{
					objectives[0] = Objective.Complete_level;
					objectives[1] = Objective.Dont_receive_damage;
					objectives[2] = KillWithSpellObjective(ActualLevelNumber(levelNumber), -1);
				}
				else if (levelOffset == 5)
				{
					objectives[0] = Objective.Kill_boss;
					objectives[1] = KillWithSpellObjective(ActualLevelNumber(levelNumber), -1);
					objectives[2] = KillWithSpellObjective(ActualLevelNumber(levelNumber), 1);
					// Both shifts can land on the same objective when locked spells fall back.
					// Level 17 (actual 15): shift -1 gives order 2, Pyroblast; shift 1 gives order
					// 4, which falls back to Pyroblast below 41; shift 2 then gives order 5, which
					// falls back to Fireball.
					if (objectives[1] == objectives[2])
					{
						objectives[2] = KillWithSpellObjective(ActualLevelNumber(levelNumber), 2);
					}
				}
			}
			else
			{
				// Level 0 returns a one-element array, so callers cannot assume three entries.
				objectives = new Objective[]{Objective.Complete_tutorial};
			}
			return objectives;
		}

		/// <summary>
		/// Cycles six spell orders by (levelNumber + shift) % 6. Orders 3, 4 and 5 pick the later
		/// spells only once levelNumber reaches 21, 41 and 61, and otherwise fall back to an
		/// earlier spell. Level 7 passes actual 6 with shift -1, giving order 5, and 6 &lt; 61
		/// yields Kill_with_fireball.
		/// </summary>
		private static Objective KillWithSpellObjective (int levelNumber, int shift)
		{
			int spellOrder = (levelNumber + shift) % 6;
			switch(spellOrder)
			{
			case 0:
				return Objective.Ice_crusher;
			case 1:
				return Objective.Kill_with_fireball;
			case 2:
				return Objective.Kill_with_pyroblast;
			case 3:
				if (levelNumber >= ObjectiveKillWithWindflawMinDifficultyLevel)
				{
					return Objective.Kill_with_windflaw;
				}
				else
				{
					return Objective.Ice_crusher;
				}
			case 4:
				if (levelNumber >= ObjectiveKillWithAcidcloudMinDifficultyLevel)
				{
					return Objective.Kill_with_acidcloud;
				}
				else
				{
					return Objective.Kill_with_pyroblast;
				}
			case 5:
				if (levelNumber >= ObjectiveKillWithThunderstormMinDifficultyLevel)
				{
					return Objective.Kill_with_thunderstorm;
				}
				else
				{
					return Objective.Kill_with_fireball;
				}
			}
			// Reached only for a negative sum, since % then yields a negative order.
			return Objective.Kill_with_fireball;
		}

		/// <summary>
		/// Level n pays (19 + actual level) × 100.
		/// </summary>
		private const int
			ObjectiveRewardStartingLevel = 19,
			ObjectiveRewardPerLevel = 100;

		public static int GetObjectiveRewardByLevelNumber (int levelNumber)
		{
			int result;
			if (levelNumber != 0)
			{
				// Example: level 7 (actual 6) pays 2500.
				result = (ObjectiveRewardStartingLevel + ActualLevelNumber (levelNumber)) * ObjectiveRewardPerLevel;
			}
			else
			{
				// Level 0 takes the cost of the first Magic_damage upgrade as its reward.
				result = Upgrades.Cost (Upgrades.UpgradeType.Magic_damage, 1);
			}
			return result;
		}

		/// <summary>
		/// Reads a 12-entry cycle of wave counts between 4 and 8; for example, 13 % 12 = 1 gives 4.
		/// A negative input gives a negative remainder, matches no case and keeps the initial 6.
		/// </summary>
		public static int MaximumWaves (int actualLevelNumber)
		{
			int result = 6;
			int waveNumber = actualLevelNumber % 12;
			switch (waveNumber)
			{
			case 0:
				result = 6;
				break;
			case 1:
				result = 4;
				break;
			case 2:
				result = 6;
				break;
			case 3:
				result = 8;
				break;
			case 4:
				result = 5;
				break;
			case 5:
				result = 7;
				break;
			case 6:
				result = 6;
				break;
			case 7:
				result = 8;
				break;
			case 8:
				result = 6;
				break;
			case 9:
				result = 4;
				break;
			case 10:
				result = 7;
				break;
			case 11:
				result = 5;
				break;
			}

			return result;
		}

		private const float
			WaveMinLength = 10f,
			WaveMaxLength = 20f;

		public static float RandomWaveLength ()
		{
			// Unity's float Random.Range includes both ends, so lengths fall anywhere in 10..20.
			float result = Random.Range (WaveMinLength, WaveMaxLength);
			return result;
		}

		/// <summary>
		/// Each spell-kill objective has a count range scaled over difficulty levels min..max. The
		/// min difficulty levels also gate KillWithSpellObjective, so Windflaw, Acidcloud and
		/// Thunderstorm appear from actual levels 21, 41 and 61.
		/// </summary>
		public const int
			ObjectiveIceCrushedMonstersCountMin = 4,
			ObjectiveIceCrushedMonstersCountMax = 10,
			ObjectiveIceCrushedMinDifficultyLevel = 1,
			ObjectiveIceCrushedMaxDifficultyLevel = 200,

			ObjectiveKillWithFireballMonstersCountMin = 8,
			ObjectiveKillWithFireballMonstersCountMax = 16,
			ObjectiveKillWithFireballMinDifficultyLevel = 1,
			ObjectiveKillWithFireballMaxDifficultyLevel = 200,

			ObjectiveKillWithPyroblastMonstersCountMin = 8,
			ObjectiveKillWithPyroblastMonstersCountMax = 16,
			ObjectiveKillWithPyroblastMinDifficultyLevel = 1,
			ObjectiveKillWithPyroblastMaxDifficultyLevel = 200,

			ObjectiveKillWithWindflawMonstersCountMin = 2,
			ObjectiveKillWithWindflawMonstersCountMax = 4,
			ObjectiveKillWithWindflawMinDifficultyLevel = 21,
			ObjectiveKillWithWindflawMaxDifficultyLevel = 200,

			ObjectiveKillWithAcidcloudMonstersCountMin = 8,
			ObjectiveKillWithAcidcloudMonstersCountMax = 16,
			ObjectiveKillWithAcidcloudMinDifficultyLevel = 41,
			ObjectiveKillWithAcidcloudMaxDifficultyLevel = 200,

			ObjectiveKillWithThunderstormMonstersCountMin = 8,
			ObjectiveKillWithThunderstormMonstersCountMax = 16,
			ObjectiveKillWithThunderstormMinDifficultyLevel = 61,
			ObjectiveKillWithThunderstormMaxDifficultyLevel = 200;

		/// <summary>
		/// Complete_level is 0, so entries of a new Objective array default to it.
		/// </summary>
		public enum Objective
		{
			Complete_level = 0,
			Complete_tutorial = 1,
			Kill_boss = 2,
			Dont_receive_damage = 3,
			Use_fire_spells = 4,
			Perfect_aiming = 5,
			Combo_kill = 6,
			Ice_crusher = 7,
			Kill_with_fireball = 8,
			Kill_with_pyroblast = 9,
			Kill_with_windflaw = 10,
			Kill_with_acidcloud = 11,
			Kill_with_thunderstorm = 12
		}

		/// <summary>
		/// LevelFeatureText shows each Immune value k as (1 - k) × 100, so 0.67 reads 33% and 0.5
		/// reads 50%.
		/// </summary>
		public const float
			LevelFeatureKoefIncreaseGold = 1.5f,
			LevelFeatureKoefDecreaseGold = 0.6667f,

			LevelFeatureKoefIncreaseDamage = 2f,
			LevelFeatureKoefDecreaseDamage = 0.5f,

			LevelFeatureKoefIncreaseSpeed = 1.5f,
			LevelFeatureKoefDecreaseSpeed = 0.6667f,

			LevelFeatureKoefIncreaseHealth = 1.5f,
			LevelFeatureKoefDecreaseHealth = 0.6667f,

			LevelFeatureKoefImmuneFire = 0.67f,
			LevelFeatureKoefImmuneFrost = 0.5f,
			LevelFeatureKoefImmuneAir = 0.5f,
			LevelFeatureKoefImmuneAcid = 0.5f,
			LevelFeatureKoefImmuneLightning = 0.5f,

			LevelFeatureKoefHealthRegen = 20f;

		private static readonly Color
			FeatureTextColorBad = new Color (0.8f, 0.4f, 0.4f, 1f),
			FeatureTextColorGood = new Color (0.45f, 0.75f, 0.45f, 1f);

		public enum LevelFeature
		{
			None = 0,
			Increase_gold = 1,
			Decrease_gold = 2,
			Increase_damage = 3,
			Decrease_damage = 4,
			Increase_speed = 5,
			Decrease_speed = 6,
			Increase_health = 7,
			Decrease_health = 8,
			Immune_fire = 9,
			Immune_frost = 10,
			Immune_air = 11,
			Immune_acid = 12,
			Immune_lightning = 13,
			Health_regen = 14,
			New_monster = 15,
			Boss = 16
		}

		/// <summary>
		/// Assembles features in a fixed order. Boss comes first on the fifth level of a block,
		/// then New_monster when MonsterByTier returns a type, then one good and one bad feature.
		/// Extras follow on cycles of 8, 6, 3 and 2 actual levels. Each generated feature is
		/// checked against entries already listed, so the order of the Add calls decides which
		/// feature wins a conflict.
		/// </summary>
		public static List<LevelFeature> GetLevelFeaturesByLevelNumber (int levelNumber)
		{
			List<LevelFeature> features = new List<LevelFeature> ();
			if (levelNumber != 0)
			{
				int actualLevelNumber = ActualLevelNumber (levelNumber);

				if (levelNumber % 6 == 5)
				{
					features.Add (LevelFeature.Boss);
				}

				if (MonsterClassification.MonsterByTier (actualLevelNumber) != Monster.TypeOfMonster.None)
				{
					features.Add (LevelFeature.New_monster);
				}
				// The good cycle is (a + 2) % 6 and the bad cycle is a % 7. At level 2 the good
				// pick is Decrease_health, so the bad pick Increase_health is its opposite, and
				// the shift moves it on to Increase_speed.
				features.Add (GenerateLevelFeatures (features, actualLevelNumber, 1, 2, true, false));
				features.Add (GenerateLevelFeatures (features, actualLevelNumber, 1, 0, false, false));
				if (actualLevelNumber % 8 == 4)
				{
					features.Add (GenerateLevelFeatures (features, actualLevelNumber, 8, 0, false, false));
				}
				if (actualLevelNumber % 8 == 6)
				{
					features.Add (GenerateLevelFeatures (features, actualLevelNumber, 8, 4, false, false));
				}
				// The Count < 4 checks guard only the last three extras; the cycle-of-8 additions
				// above are added regardless of count.
				if (features.Count < 4 && actualLevelNumber % 6 == 3)
				{
					features.Add (GenerateLevelFeatures (features, actualLevelNumber, 6, 2, false, false));
				}
				// Immunity features start past actual level 5 on every third level, and past 15 on
				// odd levels.
				if (features.Count < 4 && actualLevelNumber > 5 && actualLevelNumber % 3 == 1)
				{
					features.Add (GenerateLevelFeatures (features, actualLevelNumber, 3, -1, false, true));
				}
				if (features.Count < 4 && actualLevelNumber > 15 && actualLevelNumber % 2 == 1)
				{
					features.Add (GenerateLevelFeatures (features, actualLevelNumber, 2, 1, false, true));
				}
				// Only raw level 7 has actual level 6. Which entry sits at index 2 depends on
				// whether New_monster was added.
				if (actualLevelNumber == 6)
				{
					features.Remove(features[2]);
				}
			}
			else
			{
				// Level 0 lists New_monster twice.
				features.Add (LevelFeature.New_monster);
				features.Add (LevelFeature.New_monster);
			}
			return features;
		}

		/// <summary>
		/// Takes the variant at (a / stepSize + shift) % count from the good (6), bad (7) or
		/// immunity (5) table. If that variant or its opposite is already listed, it raises the
		/// shift and tries the next one. Some tables repeat entries: Decrease_damage,
		/// Increase_gold, Increase_health and Increase_speed each fill two slots, so a skip can
		/// land on the same feature again. After 1000 tries the last candidate is returned.
		/// </summary>
		private static LevelFeature GenerateLevelFeatures (List<LevelFeature> features, int actualLevelNumber, int stepSize, int stepShift, bool good, bool elementImmune)
		{
			LevelFeature result = LevelFeature.None;
			int degreeOfLevel;
			int i = 0;
			int featureVariantsCount = 7;
			if (good)
			{
				featureVariantsCount = 6;
			}
			if (elementImmune)
			{
				featureVariantsCount = 5;
			}

			int currentShift = stepShift;

			while (i < 1000)
			{
				degreeOfLevel = (actualLevelNumber / stepSize + currentShift) % featureVariantsCount;
				if (good)
				{
					switch (degreeOfLevel)
					{
					case 1: result = LevelFeature.Decrease_speed; break;

					case 2: result = LevelFeature.Decrease_damage; break;

					case 3:	result = LevelFeature.Increase_gold; break;

					case 4: result = LevelFeature.Decrease_health; break;

					case 5: result = LevelFeature.Decrease_damage; break;

					case 0: result = LevelFeature.Increase_gold; break;
					}
				}		
				else 
				{
					if (!elementImmune)
					{
						switch (degreeOfLevel)
						{
						case 1: result = LevelFeature.Increase_damage; break;

						case 2:	result = LevelFeature.Increase_health; break;

						case 3:	result = LevelFeature.Increase_speed; break;

						case 4: result = LevelFeature.Health_regen; break;

						case 5:	result = LevelFeature.Decrease_gold; break;

						case 6: result = LevelFeature.Increase_health; break;

						case 0:	result = LevelFeature.Increase_speed; break;
						}
					}
					else
					{
						switch (degreeOfLevel)
						{
						case 1: result = LevelFeature.Immune_frost; break;
						case 2:	result = LevelFeature.Immune_fire; break;
						case 3:	result = LevelFeature.Immune_air; break;
						case 4: result = LevelFeature.Immune_acid; break;
						case 0:	result = LevelFeature.Immune_lightning; break;
						}
					}
				}
				if(!LevelAntiFeatureOrCloneExists(result, features))
				{
					break;
				}
				else
				{
					currentShift ++;
				}
				i++;
			}
			// Stays None only if no case matched, which needs a negative degree.
			if (result == LevelFeature.None)
			{
				DebugLogger.LogError ("Level features generation failed");
			}
			return result;
		}

		/// <summary>
		/// For features with no opposite, LevelAntiFeature gives None, so only an exact duplicate
		/// counts as a conflict.
		/// </summary>
		private static bool LevelAntiFeatureOrCloneExists (LevelFeature feature, List<LevelFeature> features)
		{
			bool result = false;
			for (int i = 0; i < features.Count; i ++)
			{
				if (features[i] == feature || features[i] == LevelAntiFeature (feature))
				{
					result = true;
					break;
				}
			}
			return result;
		}

		public static Color FeatureTextColor (LevelFeature feature)
		{
			switch (feature)
			{
			case LevelFeature.Increase_damage:
				return FeatureTextColorBad;
			case LevelFeature.Increase_gold:
				return FeatureTextColorGood;
			case LevelFeature.Increase_health:
				return FeatureTextColorBad;
			case LevelFeature.Increase_speed:
				return FeatureTextColorBad;
			case LevelFeature.Decrease_damage:
				return FeatureTextColorGood;
			case LevelFeature.Decrease_gold:
				return FeatureTextColorBad;
			case LevelFeature.Decrease_health:
				return FeatureTextColorGood;
			case LevelFeature.Decrease_speed:
				return FeatureTextColorGood;
			case LevelFeature.Immune_acid:
				return FeatureTextColorBad;
			case LevelFeature.Immune_fire:
				return FeatureTextColorBad;
			case LevelFeature.Immune_frost:
				return FeatureTextColorBad;
			case LevelFeature.Immune_air:
				return FeatureTextColorBad;
			case LevelFeature.Immune_lightning:
				return FeatureTextColorBad;
			case LevelFeature.Health_regen:
				return FeatureTextColorBad;
			}
			// Boss, New_monster and None fall through to black.
			return Color.black;
		}

		private static LevelFeature LevelAntiFeature(LevelFeature feature)
		{
			// Pairs each Increase_* with its Decrease_*; immunities, Health_regen, Boss and
			// New_monster get None.
			switch (feature)
			{
			case LevelFeature.Increase_damage:
				return LevelFeature.Decrease_damage;
			case LevelFeature.Increase_gold:
				return LevelFeature.Decrease_gold;
			case LevelFeature.Increase_health:
				return LevelFeature.Decrease_health;
			case LevelFeature.Increase_speed:
				return LevelFeature.Decrease_speed;
			case LevelFeature.Decrease_damage:
				return LevelFeature.Increase_damage;
			case LevelFeature.Decrease_gold:
				return LevelFeature.Increase_gold;
			case LevelFeature.Decrease_health:
				return LevelFeature.Increase_health;
			case LevelFeature.Decrease_speed:
				return LevelFeature.Increase_speed;
			}

			return LevelFeature.None;
		}

		/// <summary>
		/// Builds a signed percentage from the coefficients: Increase_damage 2 gives "+100%",
		/// Decrease_gold 0.6667 gives "-33%", Immune_fire 0.67 gives "33%". Health_regen uses a
		/// localized string, and features without a case return an empty string.
		/// </summary>
		public static string LevelFeatureText (LevelFeature featureType)
		{
			switch (featureType) 
			{
			case LevelFeature.Increase_damage:
				return "+" + Mathf.RoundToInt (Balance.LevelFeatureKoefIncreaseDamage * 100 - 100) + "%";
			case LevelFeature.Increase_gold:
				return "+" + Mathf.RoundToInt (Balance.LevelFeatureKoefIncreaseGold * 100 - 100) + "%";
			case LevelFeature.Increase_health:
				return "+" + Mathf.RoundToInt (Balance.LevelFeatureKoefIncreaseHealth * 100 - 100) + "%";
			case LevelFeature.Increase_speed:
				return "+" + Mathf.RoundToInt (Balance.LevelFeatureKoefIncreaseSpeed * 100 - 100) + "%";
			case LevelFeature.Decrease_damage:
				// Unlike the other decreases, this shows the coefficient itself rather than 100
				// minus it; at 0.5 both forms read 50.
				return "-" + Mathf.RoundToInt (Balance.LevelFeatureKoefDecreaseDamage * 100) + "%";
			case LevelFeature.Decrease_gold:
				return "-" + Mathf.RoundToInt (100 - Balance.LevelFeatureKoefDecreaseGold * 100) + "%";
			case LevelFeature.Decrease_health:
				return "-" + Mathf.RoundToInt (100 - Balance.LevelFeatureKoefDecreaseHealth * 100) + "%";
			case LevelFeature.Decrease_speed:
				return "-" + Mathf.RoundToInt (100 - Balance.LevelFeatureKoefDecreaseSpeed * 100) + "%";
			case LevelFeature.Immune_acid:
				return Mathf.RoundToInt ((1 - Balance.LevelFeatureKoefImmuneAcid) * 100) + "%";
			case LevelFeature.Immune_fire:
				return Mathf.RoundToInt ((1 - Balance.LevelFeatureKoefImmuneFire) * 100) + "%";
			case LevelFeature.Immune_frost:
				return Mathf.RoundToInt ((1 - Balance.LevelFeatureKoefImmuneFrost) * 100) + "%";
			case LevelFeature.Immune_air:
				return Mathf.RoundToInt ((1 - Balance.LevelFeatureKoefImmuneAir) * 100) + "%";
			case LevelFeature.Immune_lightning:
				return Mathf.RoundToInt ((1 - Balance.LevelFeatureKoefImmuneLightning) * 100) + "%";
			case LevelFeature.Health_regen:
				return global::Localization.GetLocalizedText ("#level_feature_regeneration");
			default:
				return string.Empty;
			}
		}

		public static Monster.TypeOfMonster BossOfLevel (int levelNumber) 
		{
			// Rotates three bosses per six-level block: levels 5, 11 and 17 give skull, twin
			// warrior and twin mage, and level 23 starts over.
			int index = levelNumber / 6 % 3;

			if (index == 0)
			{
				return Monster.TypeOfMonster.Boss_skull;
			}
			else if (index == 1)
			{
				return Monster.TypeOfMonster.Boss_skeleton_twin_warrior;
			}
			else if (index == 2)
			{
				return Monster.TypeOfMonster.Boss_skeleton_twin_mage;
			}
			// Reached only for negative level numbers, where the remainder is negative.
			return Monster.TypeOfMonster.Boss_skull;
		}

		/// <summary>
		/// Subtracts one per full six raw levels, so raw 5 and 6 both map to 5, 7 maps to 6 and 12
		/// maps to 10. Each multiple of six shares its actual number with the boss level before it.
		/// </summary>
		public static int ActualLevelNumber (int levelNumber)
		{
			return levelNumber - levelNumber / 6;
		}

		public const float
			WaveInterval = 2f;

		/// <summary>
		/// UpgradeCost multiplies its coefficient by this value.
		/// </summary>
		public const int
			UpgradeCostPerLevel = 1000;
	}
}
