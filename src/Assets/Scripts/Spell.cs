/*
 * Drives a single spell object. Awake scales the inspector-set damage, penetration, splash and
 * freeze values, and the radius, by the saved upgrade levels through Upgrades.UpgradeEffect.
 * Update spins the spell, emits fly effects on a timer and prunes inactive monsters from
 * ExplodeMonsters. Throw launches the spell through its Rigidbody2D. The splash, explosion and
 * sound methods act on ExplodeMonsters and on the effect and clip arrays. RemoveFromGame clears
 * Player's caught-spell state when it refers to this object, then passes the object to Main's
 * trash. Awake must run before the other methods because it sets _transform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Scripts
{
	public class Spell : MonoBehaviour
	{
		public enum TypesOfSpell
		{
			Fireball,
			Pyroblast,
			Frostblast,
			Thunderstorm,
			Windflaw,
			Acidcloud,
			None,
		}

		public enum Elements
		{
			None,
			Fire,
			Freeze,
			Air,
			Lightning,
			Acid,
		}

		public const int UltimatesCount = 5;
		/// <summary>
		/// This alpha is used both for the sprite and for the fly effects of tutorial spells that
		/// do not hit monsters.
		/// </summary>
		private const float TutorialColliderlessSpellEffectsTransparency = 0.3f;
		private static readonly Color _tutorialColliderlessSpellColor = new Color(1f, 1f, 1f, TutorialColliderlessSpellEffectsTransparency);

		[FormerlySerializedAs("TypeOfSpell")]
		public TypesOfSpell TypeOfSpell;
		public float Damage;
		public float Penetration;
		public float Freeze;
		[FormerlySerializedAs("Splash_damage")]
		public float SplashDamage;
		[FormerlySerializedAs("Splash_freeze")]
		public float SplashFreeze;
		public float Push;
		public float Acid;
		public bool Unfreeze;

		public float Speed = 1;
		public bool Projectile = true;
		[FormerlySerializedAs("Hit_monsters")]
		public bool HitMonsters = true;
		[FormerlySerializedAs("Rotation_speed")]
		public float RotationSpeed;
		[FormerlySerializedAs("Fly_effects")]
		public Effect.TypeOfEffect[] FlyEffects;
		[FormerlySerializedAs("Fly_effects_max_speed")]
		public float FlyEffectsMaxSpeed;
		[FormerlySerializedAs("Fly_effects_min_speed")]
		public float FlyEffectsMinSpeed;
		[FormerlySerializedAs("Spawn_effect_time")]
		public float SpawnEffectTime;
		[FormerlySerializedAs("Explode_effects")]
		public Effect.TypeOfEffect[] ExplodeEffects;
		[FormerlySerializedAs("Explode_effects_count")]
		public int[] ExplodeEffectsCount;
		[FormerlySerializedAs("Explode_effects_max_speed")]
		public float ExplodeEffectsMaxSpeed;
		[FormerlySerializedAs("Explode_effects_min_speed")]
		public float ExplodeEffectsMinSpeed;
		[FormerlySerializedAs("Explode_kinematic_effects_count")]
		public int[] ExplodeKinematicEffectsCount;
		[FormerlySerializedAs("Explode_kinematic_effects")]
		public Effect.TypeOfEffect[] ExplodeKinematicEffects;
		[FormerlySerializedAs("Cast_effects")]
		public Effect.TypeOfEffect[] CastEffects;
		[FormerlySerializedAs("Cast_effects_count")]
		public int[] CastEffectsCount;
		[FormerlySerializedAs("Cast_effects_max_speed")]
		public float CastEffectsMaxSpeed;
		[FormerlySerializedAs("Cast_effects_min_speed")]
		public float CastEffectsMinSpeed;
		[FormerlySerializedAs("Cast_start_sound")]
		public AudioClip[] CastStartSound;
		[FormerlySerializedAs("Throw_sound")]
		public AudioClip[] ThrowSound;
		[FormerlySerializedAs("Hit_sound")]
		public AudioClip[] HitSound;
		/// <summary>
		/// Monsters this spell has already hit, consulted only when Projectile is true.
		/// </summary>
		public List<GameObject> DamagedMonsters = new List<GameObject>();
		/// <summary>
		/// The splash methods apply to this list. Update drops inactive entries, and the Deal
		/// methods skip null ones.
		/// </summary>
		public List<GameObject> ExplodeMonsters;
		[HideInInspector]
		public bool HitPerformed;
		[HideInInspector]
		public bool Destroyed;

		/// <summary>
		/// Countdown to the next fly effect. It starts at 0, so the first Update spawns one at
		/// once.
		/// </summary>
		private float _spawnFlyEffect;
		private Transform _transform;

		private float UpgradedDamage(float damage)
		{
			var result = 0f;
			result = DamageAfterUpgrades(damage, ElementBySpell(TypeOfSpell));
			return result;
		}

		/// <summary>
		/// Multiplies the damage by the general magic upgrade and the element's upgrade. For
		/// example, damage 10, a magic effect of 0.2 and a fire effect of 0.5 give 10 × 1.2 × 1.5 =
		/// 18. Elements.None receives only the magic multiplier.
		/// </summary>
		public static float DamageAfterUpgrades(float damage, Elements damageElement)
		{
			var result = 0f;
			double upgradedElementLevel = 1;
			switch (damageElement)
			{
				case Elements.Fire:
					upgradedElementLevel = 1 + Upgrades.UpgradeEffect(Upgrades.UpgradeType.Fire_damage, Save.UpgradeProgress[(int) Upgrades.UpgradeType.Fire_damage]);
					break;
				case Elements.Freeze:
					upgradedElementLevel = 1 + Upgrades.UpgradeEffect(Upgrades.UpgradeType.Freeze_damage, Save.UpgradeProgress[(int) Upgrades.UpgradeType.Freeze_damage]);
					break;
				case Elements.Lightning:
					upgradedElementLevel = 1 + Upgrades.UpgradeEffect(Upgrades.UpgradeType.Lightning_damage, Save.UpgradeProgress[(int) Upgrades.UpgradeType.Lightning_damage]);
					break;
				case Elements.Acid:
					upgradedElementLevel = 1 + Upgrades.UpgradeEffect(Upgrades.UpgradeType.Acid_damage, Save.UpgradeProgress[(int) Upgrades.UpgradeType.Acid_damage]);
					break;
				case Elements.Air:
					upgradedElementLevel = 1 + Upgrades.UpgradeEffect(Upgrades.UpgradeType.Air_damage, Save.UpgradeProgress[(int) Upgrades.UpgradeType.Air_damage]);
					break;
			}
			result = (float) (damage * (1 + Upgrades.UpgradeEffect(Upgrades.UpgradeType.Magic_damage, Save.UpgradeProgress[(int) Upgrades.UpgradeType.Magic_damage])) * upgradedElementLevel);
			return result;
		}

		/// <summary>
		/// The bonus is added only when freeze is already positive, so non-freezing spells stay at
		/// 0. For example, 2 plus a 0.5 effect gives 2.5.
		/// </summary>
		private float UpgradedFreezeTime(float freezeTime)
		{
			var result = freezeTime;
			if (result > 0)
			{
				result = (float) (freezeTime + Upgrades.UpgradeEffect(Upgrades.UpgradeType.Freeze_time, Save.UpgradeProgress[(int) Upgrades.UpgradeType.Freeze_time]));
			}
			return result;
		}

		/// <summary>
		/// Only Pyroblast and Frostblast grow, and only the Explode_Radius child is scaled. That
		/// child is looked up only when the scale differs from 1.
		/// </summary>
		private void ResizeSplashRadius()
		{
			double radiusScale = 1;
			switch (TypeOfSpell)
			{
				case TypesOfSpell.Pyroblast:
					radiusScale += Upgrades.UpgradeEffect(Upgrades.UpgradeType.Pyroblast_radius, Save.UpgradeProgress[(int) Upgrades.UpgradeType.Pyroblast_radius]);
					break;
				case TypesOfSpell.Frostblast:
					radiusScale += Upgrades.UpgradeEffect(Upgrades.UpgradeType.Frostblast_radius, Save.UpgradeProgress[(int) Upgrades.UpgradeType.Frostblast_radius]);
					break;
			}
			if (radiusScale != 1)
			{
				_transform.FindChild("Explode_Radius").localScale = new Vector3((float) radiusScale, (float) radiusScale, (float) radiusScale);
			}
		}

		/// <summary>
		/// Acidcloud scales its whole object rather than a child radius.
		/// </summary>
		private void ResizeSpellRadius()
		{
			double radiusScale = 1;

			switch (TypeOfSpell)
			{
				case TypesOfSpell.Acidcloud:
					radiusScale += Upgrades.UpgradeEffect(Upgrades.UpgradeType.Acidcloud_radius, Save.UpgradeProgress[(int) Upgrades.UpgradeType.Acidcloud_radius]);
					break;
			}
			if (radiusScale != 1)
			{
				_transform.localScale = new Vector3((float) radiusScale, (float) radiusScale, (float) radiusScale);
			}
		}

		private void Awake()
		{
			// Cached first, because the resize methods below use _transform.
			_transform = transform;
			Damage = UpgradedDamage(Damage);
			// Penetration survives only while the penetration upgrade has a positive effect, and
			// is then scaled like damage. Otherwise it is zeroed.
			if (Penetration > 0)
			{
				if (Upgrades.UpgradeEffect(Upgrades.UpgradeType.Penetration, Save.UpgradeProgress[(int) Upgrades.UpgradeType.Penetration]) > 0)
				{
					Penetration = UpgradedDamage(Penetration);
				}
				else
				{
					Penetration = 0f;
				}
			}
			SplashDamage = UpgradedDamage(SplashDamage);
			ResizeSpellRadius();
			ResizeSplashRadius();
			Freeze = UpgradedFreezeTime(Freeze);
			SplashFreeze = UpgradedFreezeTime(SplashFreeze);
		}

		private void Update()
		{
			// Spins around the z axis by RotationSpeed degrees per second.
			_transform.Rotate(0, 0, RotationSpeed * Time.deltaTime);
			if (FlyEffects.Length > 0)
			{
				_spawnFlyEffect -= Time.deltaTime;
				if (_spawnFlyEffect <= 0)
				{
					// Adding the interval instead of resetting the timer keeps the average spawn
					// rate steady. At most one effect spawns per frame.
					_spawnFlyEffect += SpawnEffectTime;
					var speed = UnityEngine.Random.Range(FlyEffectsMinSpeed, FlyEffectsMaxSpeed);
					var rotation = UnityEngine.Random.Range(0f, 2 * Mathf.PI);
					var velocity = new Vector2(speed * Mathf.Cos(rotation), speed * Mathf.Sin(rotation));
					float transparency = 1;
					// Spells flagged not to hit monsters emit faint effects to match their
					// translucent sprite.
					if (!HitMonsters)
					{
						transparency = TutorialColliderlessSpellEffectsTransparency;
					}
					Effect.AddEffect(_transform.position, Vector3.one, ChooseRandomEffect(FlyEffects), false, velocity, -110f, -90f, transparency);
				}
			}

			// Уничтожение из памяти взорвавшихся монстров, что это делают уже взорвавшиеся заклинания для монстров, попавших в радиус заклинания.
			for (int i = 0; i < ExplodeMonsters.Count; i++)
			{
				if (!ExplodeMonsters[i].activeSelf)
				{
					ExplodeMonsters.Remove(ExplodeMonsters[i]);
					// Stepping back re-checks the element that shifted into the removed slot.
					i--;
				}
			}
		}

		public void CreateCastEffects()
		{
			// CastEffectsCount[j] is how many copies of CastEffects[j] to spawn, so CastEffects
			// needs at least as many entries as the count array.
			for (int j = 0; j < CastEffectsCount.Length; j++)
			{
				var count = CastEffectsCount[j];
				for (int i = 0; i < count; i++)
				{
					var speed = UnityEngine.Random.Range(CastEffectsMinSpeed, CastEffectsMaxSpeed);
					var rotation = UnityEngine.Random.Range(0f, 2 * Mathf.PI);
					var velocity = new Vector2(speed*Mathf.Cos(rotation), speed*Mathf.Sin(rotation));
					Effect.AddEffect(_transform.position, Vector3.one, CastEffects[j], false, velocity, -110f, -90f);
				}
			}
		}

		/// <summary>
		/// Picks each entry with equal chance. For example, with 3 entries and a roll of 0.5, 0.5 ≤
		/// 1/3 fails and 0.5 ≤ 2/3 passes, giving index 1. The last index takes any remaining roll.
		/// Update calls this only when FlyEffects is non-empty.
		/// </summary>
		private Effect.TypeOfEffect ChooseRandomEffect(Effect.TypeOfEffect[] effectsList)
		{
			var count = effectsList.Length;
			var result = 0;
			var random = UnityEngine.Random.Range(0f, 1f);
			for (int i = 0; i < count; i++)
			{
				if (i == count - 1)
				{
					result = i;
					break;
				}
				if (random <= 1f * (1 + i) / count)
				{
					result = i;
					break;
				}
			}
			return effectsList[result];
		}

		private static void Play_Sound(AudioClip[] sound)
		{
			if (sound.Length > 0)
			{
				// The integer Range excludes its upper bound, so every index from 0 to Length-1
				// can be picked.
				var rand = UnityEngine.Random.Range(0, sound.Length);
				Sound.PlaySound(sound[rand]);
			}
		}
		
		/// <summary>
		/// The angle is in radians, and the launch speed equals Speed. The object's AudioSource is
		/// turned off and physics is switched from kinematic to dynamic.
		/// </summary>
		public void Throw(float angle)
		{
			GetComponent<AudioSource>().enabled = false;
			GetComponent<Rigidbody2D>().isKinematic = false;
			GetComponent<Rigidbody2D>().velocity = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * Speed;

			// On level 0, during the listed tutorial steps, a thrown Fireball or Pyroblast is
			// flagged not to hit monsters and drawn translucent.
			if (Main.CurrentLevel == 0)
			{
				if (
					(
						(TypeOfSpell == TypesOfSpell.Fireball && 
							(
								Main.CurrentTutorialStep == Tutorial.TutorialSteps.PyroblastShow ||
								Main.CurrentTutorialStep == Tutorial.TutorialSteps.PyroblastPractice ||
								Main.CurrentTutorialStep == Tutorial.TutorialSteps.FrostblastShow
							)
						) ||
						(TypeOfSpell == TypesOfSpell.Pyroblast && 
							(
								Main.CurrentTutorialStep == Tutorial.TutorialSteps.FrostblastShow
							)
						)
					))
				{
					HitMonsters = false;
					_transform.FindChild("Sprite").GetComponent<tk2dSprite>().color = _tutorialColliderlessSpellColor;
				}
			}
			// The collider is turned on only once the spell is thrown.
			GetComponent<CircleCollider2D>().enabled = true;
			Play_Sound(ThrowSound);
		}

		public void DealSplashDamage()
		{
			// Deals damage only when splash damage is positive, passing this spell's type and
			// Unfreeze flag to each monster.
			if (SplashDamage > 0)
			{
				for (int i = 0; i < ExplodeMonsters.Count; i++)
				{
					if (ExplodeMonsters[i] != null)
					{
						ExplodeMonsters[i].GetComponent<Monster>().DealDamage(SplashDamage, TypeOfSpell, Unfreeze, false);
					}
				}
			}
		}

		public void DealSplashFreeze()
		{
			if (SplashFreeze > 0)
			{
				for (int i = 0; i < ExplodeMonsters.Count; i++)
				{
					if (ExplodeMonsters[i] != null)
					{
						ExplodeMonsters[i].GetComponent<Monster>().DealFreeze(SplashFreeze);
					}
				}
			}
		}

		public void ExplodeSpellAmination()
		{
			var localScale = Vector3.one;
			// Uses the Explode_Radius scale when that child exists, so an upgraded radius spreads
			// particles further. For example, a scale of 1.5 turns speeds of 2–4 into 3–6.
			if (_transform.FindChild("Explode_Radius") != null)
			{
				localScale = _transform.FindChild("Explode_Radius").localScale;
			}
			for (int j = 0; j < ExplodeEffectsCount.Length; j++)
			{
				var count = ExplodeEffectsCount[j];
				for (int i = 0; i < count; i++)
				{
					var speed = UnityEngine.Random.Range(ExplodeEffectsMinSpeed, ExplodeEffectsMaxSpeed)*localScale.x;
					var rotation = UnityEngine.Random.Range(0f, 2*Mathf.PI);
					var velocity = new Vector2(speed * Mathf.Cos(rotation), speed * Mathf.Sin(rotation));
					Effect.AddEffect(_transform.position, Vector3.one, ExplodeEffects[j], false, velocity, -35f, -25f);
				}
			}
			for (int j = 0; j < ExplodeKinematicEffectsCount.Length; j++)
			{
				var count = ExplodeKinematicEffectsCount[j];
				for (int i = 0; i < count; i++)
				{
					// Kinematic effects take the radius scale as their size and start with zero
					// velocity.
					Effect.AddEffect(_transform.position, localScale, ExplodeKinematicEffects[j], false, new Vector2(0,0), -110f, -90f);
				}
			}
		}

		public void ExplodeSpellSound()
		{
			Play_Sound(HitSound);
		}

		public void CancelSpell()
		{
			// Silences the spell's AudioSource before removing it.
			gameObject.GetComponent<AudioSource>().enabled = false;
			RemoveFromGame();
		}

		public void RemoveFromGame()
		{
			// Marked as destroyed first, then detached from Player's cast state only if Player
			// still holds this exact object.
			Destroyed = true;
			if (Player.SpellIsBeingCasted && Player.CatchedSpell == gameObject)
			{
				Player.SpellIsBeingCasted = false;
				Player.UltimateIsBeingCasted = false;
				Player.CatchedSpell = null;
			}
			Main.Spells.Remove(gameObject);
			Main.AddToTrash(gameObject);
		}

		public void RememberMonster(GameObject damagedMonster)
		{
			DamagedMonsters.Add(damagedMonster);
		}

		/// <summary>
		/// Non-projectile spells may damage the same monster again. Projectiles refuse any monster
		/// already in DamagedMonsters.
		/// </summary>
		public bool MonsterCanBeDamagedByThisSpell(GameObject monster)
		{
			var result = true;
			if (Projectile)
			{
				for (int i = 0; i < DamagedMonsters.Count; i++)
				{
					if (monster == DamagedMonsters[i])
					{
						result = false;
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Fireball and Pyroblast share the Fire element. None and unlisted types map to
		/// Elements.None.
		/// </summary>
		public static Elements ElementBySpell(TypesOfSpell spell)
		{
			switch (spell)
			{
				case TypesOfSpell.Fireball:
					return Elements.Fire;
				case TypesOfSpell.Pyroblast:
					return Elements.Fire;
				case TypesOfSpell.Frostblast:
					return Elements.Freeze;
				case TypesOfSpell.Windflaw:
					return Elements.Air;
				case TypesOfSpell.Thunderstorm:
					return Elements.Lightning;
				case TypesOfSpell.Acidcloud:
					return Elements.Acid;
				default:
					return Elements.None;
			}
		}

		public void CheckForMiss()
		{
			// A throw that never hit sets the missed flag and rechecks the Perfect_aiming
			// objective.
			if (!HitPerformed)
			{
				Main.ObjectiveSpellMissed = true;
				Main.CheckForObjectivesCompletedOrFailed(Balance.Objective.Perfect_aiming);
			}
		}
	}
}
