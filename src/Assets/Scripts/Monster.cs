/*
 * Drives one enemy on the battlefield. Spawn scales its stats for the current level, the level
 * features and the player's upgrades. After that, Update runs every frame: it counts down the
 * spawning, frozen, blocking, casting and acid timers, steers movement, regenerates health,
 * refills spell charges and fires spells. Damage arrives through DealDamage, DealFreeze and
 * DealAcid, mostly from OnTriggerStay2D when spells overlap the monster. ChangeStates turns the
 * shared timers into rigidbody kinematics, the _paralyzed flag, the animation and the tint. Kill
 * runs only once; it emits death effects, awards combo, objectives and gold, then hands the object
 * to Main's trash.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using Assets.Scripts;
using System.Collections.Generic;

namespace Assets.Scripts
{
	/// <summary>
	/// Expects child objects named "Sprite" and "HP_Bar" and a Rigidbody2D on the same object;
	/// Awake must have cached them before Spawn or any damage call.
	/// </summary>
	public class Monster : MonoBehaviour
	{
		/// <summary>
		/// Returned by DealDamage. Ignored means the monster was not on layer 9 or the scaled
		/// damage was not positive.
		/// </summary>
		public enum StateAfterDamage
		{
			Damaged,
			Killed,
			Ignored
		}

		/// <summary>
		/// GetMonsterTier and GetMonsterClasses index MonsterClassification tables by the integer
		/// value of these members, so reordering them shifts every lookup.
		/// </summary>
		public enum TypeOfMonster
		{
			Skeleton_warrior,
			Skeleton_runner,
			Skeleton_heavy,
			Skeleton_king,
			Skeleton_wizard_purple,
			Ooze_skull,
			Tutorial_skeleton_runner,
			Tutorial_skeleton_runner_moving,
			Tutorial_skeleton_warrior,
			Tutorial_skeleton_warrior_moving,
			Skeleton_wizard_red,
			Summoned_skull_red,
			Summoned_skull_elite_red,
			None,
			Ooze_bone,
			Ooze_slime,
			Summoned_skeleton_warrior,
			Ooze_king,
			Summoned_ooze_slime,
			Boss_skull,
			Boss_skeleton_twin_warrior,
			Boss_skeleton_twin_mage,
			Projectile_throwing_axe,
			Summoned_skeleton_heavy,
			Projectile_throwing_axe_powered
		}

		/// <summary>
		/// Meaning of WalkingParameters per type. Zigzag: [0] speed, [1] heading in degrees from
		/// straight down. SmoothZigzag also uses [2] as the largest absolute heading and [3] as a
		/// turn rate. Sin: [0] speed, [1] phase in radians, [2] phase rate, [3] swing amplitude.
		/// Boss: [0] speed, [1] horizontal sign. The Random* types and ZigzagWithRandomDirection
		/// are rewritten to a plain type in Spawn.
		/// </summary>
		public enum TypeOfWalking
		{
			Zigzag,
			Sin,
			Stand,
			LeftAndRight,
			RandomZigzag,
			SmoothZigzag,
			RandomSmoothZigzag,
			Boss,
			ZigzagWithRandomDirection
		}

		#region Constants

		/// <summary>
		/// Replaces the computed Gold on level 0, whatever the scaling produced.
		/// </summary>
		private const int TutorialDropGold = 1;
		/// <summary>
		/// Kill multiplies Gold by a random factor in 1 ± 0.2 and rounds up, so Gold 10 drops
		/// between 8 and 12.
		/// </summary>
		private const float GoldRandomInterval = 0.2f;
		/// <summary>
		/// Absolute x at which Zigzag walkers flip their horizontal heading; SmoothZigzag starts
		/// turning at its own, narrower bound.
		/// </summary>
		private const float ZigzagBouncingCoordX = 2.75f;
		private const float SmoothZigzagBouncingCoordX = 2.5f;
		
		private const int UnfreezePartsCount = 3;
		private const float UnfreezePartsMinSpeed = 1.5f;
		private const float UnfreezePartsMaxSpeed = 4.5f;
		
		private const float SummonEffectMinSpeed = 1f;
		private const float SummonEffectMaxSpeed = 2.5f;
		
		private const float DeathPartMinSpeed = 1.5f;
		private const float DeathPartMaxSpeed = 4.5f;
		
		private const float AcidedDeathPartMinSpeed = 2f;
		private const float AcidedDeathPartMaxSpeed = 3f;
		
		private const float FrozenDeathPartMinSpeed = 1.5f;
		private const float FrozenDeathPartMaxSpeed = 3f;

		/// <summary>
		/// Distance within which a TeleportPurple caster reacts to an incoming spell; the twin mage
		/// boss uses the larger radius below.
		/// </summary>
		private const float AvoidSpellsRadius = 1.25f;
		private const float BossSkeletonMageAvoidSpellsRadius = 2.5f;
		
		/// <summary>
		/// Teleport moves by these offsets and picks a side that keeps the monster at least
		/// TeleportingDistanceFromWall from the screen edge.
		/// </summary>
		private const float TeleportingDistanceX = 1.5f;
		private const float TeleportingDistanceY = 0.75f;
		private const float TeleportingDistanceFromWall = 2.0f;
		
		/// <summary>
		/// DealFreeze adds a random value in ±0.15 seconds to each freeze so frozen groups do not
		/// thaw on the same frame.
		/// </summary>
		private const float FreezeError = 0.15f;

		/// <summary>
		/// These strings must match clip names in the sprite's tk2dSpriteAnimator library, since
		/// Animator.Play looks clips up by name.
		/// </summary>
		public const string AnimationNameMove = "move";
		public const string AnimationNameFrozen = "frozen";
		public const string AnimationNameBlock = "block";
		public const string AnimationNameCast = "cast";
		public const string AnimationNameCast2 = "cast2";
		public const string AnimationNameIdle = "idle";
		public const string AnimationNameSpawn = "spawn";
		public const string AnimationNamePrepare = "prepare";
		public const string AnimationNameCastloop = "castloop";
		public const string AnimationNameCastloop2 = "castloop2";
		public const string AnimationNameRage = "rage";
		public const string AnimationNameStopCastloop = "stop_castloop";
		public const string AnimationNameStopCastloop2 = "stop_castloop2";

		private const float HpBarFilledColorSaturation = 0.586f;
		private const float HpBarFilledColorTransparency = 0.5f;
		
		/// <summary>
		/// Offset from the top screen edge, in world units, that caps how high Teleport may place
		/// the monster.
		/// </summary>
		private const float TeleportationMaxPositionY = -1.5f;

		/// <summary>
		/// _acided is capped at MaxAcided. Kill uses the acid death effects only when _acided is
		/// still at least 0.2 at the moment of death.
		/// </summary>
		private const float MaxAcided = 1f;
		private const float MinAcidedForAcidDeathPercent = 0.2f;

		/// <summary>
		/// The outer ring pushes at 0.4 units per second within 0.675 units; the core adds 1.3
		/// units per second within 0.5. Both are scaled by CollisionPushForce in OnTriggerStay2D.
		/// </summary>
		private const float MonstersPushingSpeed = 0.4f;
		private const float MonstersPushingRadius = 0.675f;
		private const float MonstersPushingCoreSpeed = 1.3f;
		private const float MonstersPushingCoreRadius = 0.5f;

		/// <summary>
		/// Update sets z to 0.003 × y, so a monster at y = 2 gets z = 0.006 and is drawn behind
		/// those lower on screen.
		/// </summary>
		private const float LayerZKoef = 0.003f;
		#endregion

		#region Variables

		public int Tier = -1;

		public MonsterClassification.MonsterClass[] Class = new MonsterClassification.MonsterClass[]
		{
			MonsterClassification.MonsterClass.Common,
		};

		/// <summary>
		/// FormerlySerializedAs keeps values already saved in prefabs and scenes under the old
		/// field names.
		/// </summary>
		[FormerlySerializedAs("Max_health")]
		public float MaxHealth;

		[FormerlySerializedAs("Attack_damage")]
		public float AttackDamage;

		[FormerlySerializedAs("Blocking_time")]
		public float BlockingTime;

		[FormerlySerializedAs("Casting_time")]
		public float CastingTime;

		/// <summary>
		/// Charges are refilled one at a time; each refill takes SpellChargesMaxCooldown seconds.
		/// </summary>
		[FormerlySerializedAs("Spell_max_charges")]
		public int SpellMaxCharges = 1;

		[FormerlySerializedAs("Spell_charges_max_cooldown")]
		public float SpellChargesMaxCooldown;

		[FormerlySerializedAs("Gold")]
		public float Gold;

		/// <summary>
		/// Per-element damage multipliers picked by DamageKoefByElement. A value of 0 makes
		/// DealDamage return Ignored for that element.
		/// </summary>
		[FormerlySerializedAs("Damage_from_fire")]
		public float DamageFromFire = 1f;

		[FormerlySerializedAs("Damage_from_frost")]
		public float DamageFromFrost = 1f;

		[FormerlySerializedAs("Damage_from_air")]
		public float DamageFromAir = 1f;

		[FormerlySerializedAs("Damage_from_lightning")]
		public float DamageFromLightning = 1f;

		[FormerlySerializedAs("Damage_from_acid")]
		public float DamageFromAcid = 1f;
		
		/// <summary>
		/// Multiplies the freeze duration a spell requests; Spawn also scales it by the frost
		/// immunity bonus.
		/// </summary>
		[FormerlySerializedAs("Freezing_time")]
		public float FreezingTime = 1f;
		
		/// <summary>
		/// OnTriggerStay2D takes the square root of this and caps it at 1, so values above 1 do not
		/// strengthen the wind push.
		/// </summary>
		[FormerlySerializedAs("Wind_push_force")]
		public float WindPushForce = 1f;

		[FormerlySerializedAs("Collision_push_force")]
		public float CollisionPushForce = 1f;
		
		/// <summary>
		/// Health restored per second by RegenerateHealth, but only while the monster is not
		/// frozen.
		/// </summary>
		[FormerlySerializedAs("Health_regen")]
		public float HealthRegen;

		[FormerlySerializedAs("Walking_type")]
		public TypeOfWalking WalkingType;
		
		/// <summary>
		/// The default holds two entries. SmoothZigzag, RandomSmoothZigzag, Sin and Boss walkers
		/// read indices up to 3, so their prefabs must supply a longer array.
		/// </summary>
		[FormerlySerializedAs("Walking_parameters")]
		public float[] WalkingParameters = new float[2];
		
		/// <summary>
		/// While this counts down, ChangeAnimation leaves the current clip playing and
		/// WalkingDirectionChange does nothing.
		/// </summary>
		[FormerlySerializedAs("Spawning_time")]
		public float SpawningTime;
		
		[FormerlySerializedAs("Spell_type")]
		public MonsterSpell.SpellType SpellType;

		/// <summary>
		/// AddCastEffects spawns this effect at the monster. BurstSummonSkullRed overwrites it at
		/// runtime, which changes what later casts show.
		/// </summary>
		[FormerlySerializedAs("Cast_static_effect")]
		public Effect.TypeOfEffect CastStaticEffect;
		
		[FormerlySerializedAs("Cast_sound")]
		public AudioClip[] CastSound;
		
		/// <summary>
		/// Offset from the transform where spawn, death, cast, gold and objective effects appear.
		/// </summary>
		[FormerlySerializedAs("Effects_center")]
		public Vector3 EffectsCenter = new Vector3(0f, 0.54f, 0f);

		/// <summary>
		/// Each effect type is paired by index with a count in SpawnEffectsCount. The death arrays
		/// follow the same pairing, so every count array must be at least as long as its effect
		/// array.
		/// </summary>
		[FormerlySerializedAs("Spawn_effects")]
		public Effect.TypeOfEffect[] SpawnEffects;

		[FormerlySerializedAs("Spawn_effects_count")]
		public int[] SpawnEffectsCount;

		[FormerlySerializedAs("Death_effects")]
		public Effect.TypeOfEffect[] DeathEffects;

		[FormerlySerializedAs("Death_effects_count")]
		public int[] DeathEffectsCount;

		[FormerlySerializedAs("Death_frozen_effects")]
		public Effect.TypeOfEffect[] DeathFrozenEffects;

		[FormerlySerializedAs("Death_frozen_effects_count")]
		public int[] DeathFrozenEffectsCount;

		[FormerlySerializedAs("Death_acided_effects")]
		public Effect.TypeOfEffect[] DeathAcidedEffects;

		[FormerlySerializedAs("Death_acided_effects_count")]
		public int[] DeathAcidedEffectsCount;

		[FormerlySerializedAs("Hit_sound")]
		public AudioClip[] HitSound;
		
		[FormerlySerializedAs("Death_voice_sound")]
		public AudioClip[] DeathVoiceSound;
		
		[FormerlySerializedAs("Death_sound")]
		public AudioClip[] DeathSound;
		
		[FormerlySerializedAs("Spawn_sound")]
		public AudioClip[] SpawnSound;

		/// <summary>
		/// MainAnimation is the walking loop. FinishingAnimation plays once when
		/// StartPlayingFinishingAnimation is set, then Update falls back to MainAnimation.
		/// </summary>
		public string MainAnimation = AnimationNameMove;

		public string FinishingAnimation = AnimationNameMove;

		public string CastAnimation = AnimationNameCast;

		/// <summary>
		/// Seconds until the next charge is refilled; it is 0 whenever all charges are full.
		/// </summary>
		public float SpellChargesCooldown;
		
		public float Health;
		/// <summary>
		/// _frozen, _blocking and _casting hold seconds remaining and _acided holds the acid level;
		/// any of the first three above 0 makes the monster kinematic and paralyzed.
		/// </summary>
		private float _frozen;
		private float _acided;
		private float _blocking;
		private float _casting;
		private int _spellCharges;
		private bool _killed;
		/// <summary>
		/// Public because OnTriggerStay2D reads the other monster's flag when deciding core pushes.
		/// </summary>
		public bool _paralyzed;
		/// <summary>
		/// Update clamps this to exactly 0 when it runs out, because WalkingDirectionChange tests
		/// for equality with 0.
		/// </summary>
		private float _spawningTimeLeft;
		
		public bool StartPlayingFinishingAnimation;
		public bool PlayingFinishingAnimation;
		
		/// <summary>
		/// Full-acid tint; AcidedColor blends from white toward this colour by the acid level.
		/// </summary>
		private Color _colorMonsterAcided = new Color(0.6f, 0.95f, 0.3f, 1f);
		
		private Transform _transform;
		private tk2dSprite _sprite;
		public tk2dSpriteAnimator Animator;
		private Transform _hpBarTransform;

		#endregion

		/// <summary>
		/// Layer 12 is No_collision, so DealDamage and UseSpells, which require layer 9, do nothing
		/// until MakeMortal switches the layer.
		/// </summary>
		private void Awake ()
		{
			_transform = transform;
			_sprite = _transform.FindChild("Sprite").transform.GetComponent<tk2dSprite>();
			Animator = _transform.FindChild("Sprite").GetComponent<tk2dSpriteAnimator>();
			_hpBarTransform = _transform.FindChild("HP_Bar");
			gameObject.layer = 12; // No_collision
		}

		/// <summary>
		/// Multiplies the serialized stats in place, so each instance must be spawned only once; a
		/// second call would compound every bonus. Level-feature bonuses apply first, then the
		/// level strength scale, then the upgrade reduction on damage. For example, Gold 5 with a
		/// feature bonus of 1 and a loot scale of 1.3 becomes ceil(6.5) = 7.
		/// </summary>
		public void Spawn (bool moveInGroup) 
		{
			#region Level_features
			
			MaxHealth *= LevelGeneration.LevelFeatureBonusHealth;
			Gold *= LevelGeneration.LevelFeatureBonusGold;
			AttackDamage *= LevelGeneration.LevelFeatureBonusDamage;
			
			DamageFromFire *= LevelGeneration.LevelFeatureBonusImmuneFire;
			DamageFromAcid *= LevelGeneration.LevelFeatureBonusImmuneAcid;
			DamageFromAir *= LevelGeneration.LevelFeatureBonusImmuneAir;
			DamageFromLightning *= LevelGeneration.LevelFeatureBonusImmuneLightning;
			DamageFromFrost *= LevelGeneration.LevelFeatureBonusImmuneFrost;
			FreezingTime *= LevelGeneration.LevelFeatureBonusImmuneFrost;
			WindPushForce *= LevelGeneration.LevelFeatureBonusImmuneAir;

			// Only the speed entry is scaled. The guard keeps an empty parameter array from
			// throwing.
			if (WalkingParameters.Length > 0)
			{
				WalkingParameters[0] *= LevelGeneration.LevelFeatureBonusSpeed;
			}

			#endregion

			// The bonus regen is added before the strength scale below, so it is scaled along with
			// the base regen.
			HealthRegen += LevelGeneration.LevelFeatureBonusHealthRegen;
			
			MaxHealth *= Balance.MonsterStrengthScale(Main.CurrentLevel);
			HealthRegen *= Balance.MonsterStrengthScale(Main.CurrentLevel);
			Gold = Mathf.CeilToInt(Gold * Balance.MonsterLootDropScale(Main.CurrentLevel));

			// Applied after the feature bonus, so the flat upgrade reduction and its floor of 1
			// work on the boosted damage.
			AttackDamage = DecreasedByUpgradeDamage(AttackDamage);
			
			if (Main.CurrentLevel == 0)
			{
				Gold = TutorialDropGold;
			}
			
			// Resets every timer so that ChangeStates below sees a free, healthy monster with full
			// charges.
			Health = MaxHealth;
			_frozen = 0f;
			_acided = 0f;
			_blocking = 0f;
			_casting = 0f;
			SpellChargesCooldown = 0f;
			_spellCharges = SpellMaxCharges;
			_spawningTimeLeft = SpawningTime;

			#region Directing
			
			// The configured value acts as a limit: a parameter of 30 yields a heading anywhere
			// from −30 to 30 degrees.
			if (WalkingType == TypeOfWalking.RandomZigzag)
			{
				WalkingType = TypeOfWalking.Zigzag;
				WalkingParameters[1] = UnityEngine.Random.Range(-WalkingParameters[1], WalkingParameters[1]);
			}
			else if (WalkingType == TypeOfWalking.ZigzagWithRandomDirection)
			{
				WalkingType = TypeOfWalking.Zigzag;
				// Random.Range(0, 2) returns integer 0 or 1, which maps to −1 or +1, so the
				// heading is exactly ±WalkingParameters[1].
				WalkingParameters[1] = (UnityEngine.Random.Range(0, 2) - 0.5f) * 2f * WalkingParameters[1];
			}
			else if (WalkingType == TypeOfWalking.RandomSmoothZigzag)
			{
				WalkingType = TypeOfWalking.SmoothZigzag;
				WalkingParameters[1] = UnityEngine.Random.Range(-WalkingParameters[1], WalkingParameters[1]);
				// Storing the random heading as the limit means later turns swing between plus and
				// minus its absolute value.
				WalkingParameters[2] = WalkingParameters[1];
			}
			else if (WalkingType == TypeOfWalking.Sin)
			{
				// A random starting phase keeps Sin walkers spawned together from swaying in step.
				WalkingParameters[1] = UnityEngine.Random.Range(0f, (float)Math.PI * 2f);
			}
			
			// Group members walk straight down (heading 0) so the formation keeps its shape.
			if (moveInGroup)
			{
				if (WalkingType == TypeOfWalking.Zigzag)
				{
					WalkingParameters[1] = 0f;
				}
				else if (WalkingType == TypeOfWalking.SmoothZigzag)
				{
					WalkingParameters[1] = 0f;
				}
			}
				
			#endregion
			
			// Applies the initial velocity through ChangeMobility and starts the walking or idle
			// animation.
			ChangeStates();

			#region Spawn_animation
			
			// Angles span 0 to π, so every spawn particle starts with a non-negative vertical
			// speed.
			for (int j = 0; j < SpawnEffects.Length; j++)
			{
				for (int i = SpawnEffectsCount[j]; i > 0; i--)
				{
					float speed = UnityEngine.Random.Range(SummonEffectMinSpeed, SummonEffectMaxSpeed);
					float angle = UnityEngine.Random.Range(0f, (float)Math.PI);
					Vector2 effectSpeed = new Vector2(speed * Mathf.Cos(angle), speed * Mathf.Sin(angle));
					
					// _frozen was reset above, so the frozen flag passed here is false.
					Effect.AddEffect(_transform.position + EffectsCenter, Vector3.one, SpawnEffects[j], _frozen > 0f, effectSpeed, -25f, 5f, 1f);
				}
			}

			#endregion
			
			PlaySound(SpawnSound);
		}
		
		private void Update () 
		{
			// Keeps z tied to y every frame so draw order follows screen height as the monster
			// moves.
			_transform.position = new Vector3(_transform.position.x, _transform.position.y, LayerZKoef * _transform.position.y);
			
			// The spawn phase ends with ChangeStates, which switches from the spawn clip to the
			// regular animation.
			if (_spawningTimeLeft > 0)
			{
				_spawningTimeLeft -= Time.deltaTime;
				if (_spawningTimeLeft <= 0)
				{
					_spawningTimeLeft = 0;
					ChangeStates();
				}
			}

			// Once the one-shot finishing clip stops, ChangeAnimation starts MainAnimation again
			// because PlayingFinishingAnimation is now false.
			if (PlayingFinishingAnimation && !Animator.Playing)
			{
				PlayingFinishingAnimation = false;
				ChangeAnimation();
			}

			WalkingDirectionChange();
			
			// A freeze that runs out on its own still goes through Unfreeze, so shards appear
			// either way.
			if (_frozen > 0)
			{
				_frozen -= Time.deltaTime;
				if (_frozen <= 0)
				{
					Unfreeze();
				}
			}

			if (_blocking > 0)
			{
				_blocking -= Time.deltaTime;
				if (_blocking <= 0)
				{
					StopBlocking();
				}
			}

			if (_casting > 0)
			{
				_casting -= Time.deltaTime;
				if (_casting <= 0)
				{
					StopCasting();
				}
			}

			// Acid decays by 1 per second, so a full dose of 1 fades in one second. The tint is
			// refreshed each frame while it decays.
			if (_acided > 0)
			{
				_acided -= Time.deltaTime;
				if (_acided < 0)
				{
					_acided = 0;
				}
				ChangeColor();
			}

			if (_frozen <= 0)
			{
				RegenerateHealth();
			}

			// Leftover time carries into the next charge. With a 3-second cooldown that overshoots
			// to −0.02, the next charge takes 2.98 seconds.
			if (_spellCharges < SpellMaxCharges)
			{
				SpellChargesCooldown -= Time.deltaTime;
				if (SpellChargesCooldown <= 0)
				{
					_spellCharges++;
					if (_spellCharges < SpellMaxCharges)
					{
						SpellChargesCooldown = SpellChargesMaxCooldown + SpellChargesCooldown;
					}
					else
					{
						SpellChargesCooldown = 0f;
					}
				}
			}
			
			// Called every frame; UseSpells itself decides whether a cast is possible.
			UseSpells();
		}

		#region Main_functions
		/// <summary>
		/// Goes through AddHealth, so the health bar is refreshed every frame even when regen is 0.
		/// </summary>
		private void RegenerateHealth()
		{
			AddHealth(HealthRegen * Time.deltaTime);
		}

		/// <summary>
		/// Subtracts the flat Decrease_damage upgrade effect and never goes below 1. Damage 5 with
		/// an effect of 2 gives 3; damage 1.5 gives 1.
		/// </summary>
		private static float DecreasedByUpgradeDamage(float damage)
		{
			float result = damage;

			result -= (float)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Decrease_damage, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Decrease_damage]);

			if (result < 1f)
			{
				result = 1f;
			}
			
			return result;
		}
			
		/// <summary>
		/// Steering runs only after spawning ends, while the body is not kinematic and while the
		/// monster is not paralyzed.
		/// </summary>
		private void WalkingDirectionChange()
		{
			if (_spawningTimeLeft == 0 && !_transform.GetComponent<Rigidbody2D>().isKinematic && !_paralyzed)
			{
				// Forces the heading sign to point back toward the centre once the monster passes
				// either bound; SetSpeed turns the new heading into velocity.
				if (WalkingType == TypeOfWalking.Zigzag)
				{
					if (_transform.position.x <= -ZigzagBouncingCoordX)
					{
						WalkingParameters[1] = Mathf.Abs(WalkingParameters[1]); // plus
						SetSpeed();
					}
					else if (_transform.position.x >= ZigzagBouncingCoordX)
					{
						WalkingParameters[1] = -Mathf.Abs(WalkingParameters[1]); // minus
						SetSpeed();
					}
				}
				else if (WalkingType == TypeOfWalking.SmoothZigzag)
				{
					// Instead of flipping, the heading is nudged by [3] × [0] degrees per second
					// until it reaches ±|[2]|. For example, with [0] = 1 and [3] = 60 the heading
					// turns 60 degrees per second.
					if (_transform.position.x <= -SmoothZigzagBouncingCoordX)
					{
						if (WalkingParameters[1] < Mathf.Abs(WalkingParameters[2]))
						{
							WalkingParameters[1] += WalkingParameters[3] * WalkingParameters[0] * Time.deltaTime; // plus
							if (WalkingParameters[1] > Mathf.Abs(WalkingParameters[2]))
							{
								WalkingParameters[1] = Mathf.Abs(WalkingParameters[2]);
							}
							SetSpeed();
						}
					}
					else if (_transform.position.x >= SmoothZigzagBouncingCoordX)
					{
						if (WalkingParameters[1] > -Mathf.Abs(WalkingParameters[2]))
						{
							WalkingParameters[1] -= WalkingParameters[3] * WalkingParameters[0] * Time.deltaTime;
							if (WalkingParameters[1] < -Mathf.Abs(WalkingParameters[2]))
							{
								WalkingParameters[1] = -Mathf.Abs(WalkingParameters[2]);
							}
							SetSpeed();
						}
					}
				}
				else if (WalkingType == TypeOfWalking.Sin)
				{
					// The phase wraps at 2π to keep the float small; the sine is unaffected.
					WalkingParameters[1] += WalkingParameters[2] * Time.deltaTime;
					if (WalkingParameters[1] >= (float)Math.PI * 2f)
					{
						WalkingParameters[1] -= (float)Math.PI * 2f;
					}
					SetSpeed();
				}
				
				else if (WalkingType == TypeOfWalking.Boss)
				{
					// Boss velocity is recomputed every frame because targets and boss state
					// change continuously.
					SetSpeed();
				}
			}
		}
		
		/// <summary>
		/// Computes and writes the Rigidbody2D velocity for the current walking type. Stand and
		/// LeftAndRight fall through without setting anything.
		/// </summary>
		private void SetSpeed()
		{
			if (WalkingType == TypeOfWalking.Boss)
			{
				// The Boss walking type requires a Boss component on the same object; its
				// SpecialPositions provide the movement targets.
				Boss.BossStates currentBossState = gameObject.GetComponent<Boss>().CurrentBossState;
				
				float speed = 0f;
				float x = 0;
				float y = 0;
				
				// Patrols between x = ±2 while y closes the gap to the height of
				// SpecialPositions[0]. The vector is capped to speed further down.
				if (currentBossState == Boss.BossStates.BossSkullNormal)
				{
					if (transform.position.x <= -2f) 
					{
						WalkingParameters[1] = 1f;
					}
					else if (transform.position.x >= 2f) 
					{
						WalkingParameters[1] = -1f;
					}
					speed = WalkingParameters[0];
					y = 1f * gameObject.GetComponent<Boss>().SpecialPositions[0].y - transform.position.y;
					x = speed * WalkingParameters[1];
				}
				else if (currentBossState == Boss.BossStates.BossSkullRage)
				{
					if (transform.position.x <= -2.3f) 
					{
						WalkingParameters[1] = 1f;
					}
					else if (transform.position.x >= 2.3f) 
					{
						WalkingParameters[1] = -1f;
					}
					speed = WalkingParameters[0] * 1.5f;
					y = 1f * gameObject.GetComponent<Boss>().SpecialPositions[0].y - transform.position.y;
					x = speed * WalkingParameters[1];
				}
				else if (currentBossState == Boss.BossStates.BossSkullPreparingFocusFire)
				{
					// The sign picks either SpecialPositions[1].x or its mirror, depending on
					// which half of the screen the boss is on. Offsets are tripled so the boss
					// approaches at full capped speed and slows only within a third of speed of
					// the target.
					float wayToTargetPosition = 1f; // Right side
					if (transform.position.x >= 0) // Left side
					{
						wayToTargetPosition = -1f;
					}
					speed = WalkingParameters[0] * 0.5f;
					y = 3f * (gameObject.GetComponent<Boss>().SpecialPositions[1].y - transform.position.y);
					x = 3f * (gameObject.GetComponent<Boss>().SpecialPositions[1].x * wayToTargetPosition - transform.position.x);
				}
				else if (currentBossState == Boss.BossStates.BossSkullPreparingRaiseSkeletons)
				{
					speed = WalkingParameters[0] * 0.5f;
					y = 3f * (gameObject.GetComponent<Boss>().SpecialPositions[2].y - transform.position.y);
					x = 3f * (gameObject.GetComponent<Boss>().SpecialPositions[2].x - transform.position.x);
				}

				// Velocity points at SpecialPositions[3] with magnitude 2 × speed × distance, so
				// the boss eases in as it nears the point that ThrowAxe or the summon spells
				// chose.
				if (currentBossState == Boss.BossStates.BossSkeletonTwinWarriorNormal || currentBossState == Boss.BossStates.BossSkeletonTwinWarriorRage)
				{
					float angle = Mathf.Atan2(gameObject.GetComponent<Boss>().SpecialPositions[3].y - _transform.position.y, gameObject.GetComponent<Boss>().SpecialPositions[3].x - _transform.position.x);
					float distance = Vector2.Distance(gameObject.GetComponent<Boss>().SpecialPositions[3], _transform.position);
					speed = WalkingParameters[0];
					x = Mathf.Cos(angle) * speed * distance * 2f;
					y = Mathf.Sin(angle) * speed * distance * 2f;
				}
				if (currentBossState == Boss.BossStates.BossSkeletonTwinMageNormal || currentBossState == Boss.BossStates.BossSkeletonTwinMageRage)
				{
					float angle = Mathf.Atan2(gameObject.GetComponent<Boss>().SpecialPositions[3].y - _transform.position.y, gameObject.GetComponent<Boss>().SpecialPositions[3].x - _transform.position.x);
					float distance = Vector2.Distance(gameObject.GetComponent<Boss>().SpecialPositions[3], _transform.position);
					speed = WalkingParameters[0];
					x = Mathf.Cos(angle) * speed * distance * 2f;
					y = Mathf.Sin(angle) * speed * distance * 2f;
				}
				
				// States that stand still while acting; they zero the vector after any earlier
				// branch set it.
				if (currentBossState == Boss.BossStates.BossSkullFocusFire || 
				    currentBossState == Boss.BossStates.BossSkullFocusFire || 
				    currentBossState == Boss.BossStates.BossSkullRaiseSkeletons || 
				    currentBossState == Boss.BossStates.BossSkeletonTwinWarriorBattlecry || 
				    currentBossState == Boss.BossStates.BossSkeletonTwinWarriorBurst)
				{
					speed = 0f;
					x = 0f;
					y = 0f;
				}
				
				// Caps the vector's length to speed and keeps its direction. With speed 1 and a
				// vector of (3, 4), length 5, the result is (0.6, 0.8).
				Vector2 requiredSpeed = new Vector2(x, y);
				if (requiredSpeed.magnitude > speed)
				{
					float angle = Mathf.Atan2(y, x);
					x = speed * Mathf.Cos(angle);
					y = speed * Mathf.Sin(angle);
				}
				
				_transform.GetComponent<Rigidbody2D>().velocity = new Vector2(x, y);
			}
			else if (WalkingType == TypeOfWalking.Zigzag || WalkingType == TypeOfWalking.SmoothZigzag)
			{
				// The heading is in degrees, with 0 meaning straight down. Vertical speed is
				// multiplied by the screen's height-to-width ratio, so on a 1920×1080 portrait
				// screen it is about 1.78 times the horizontal factor.
				_transform.GetComponent<Rigidbody2D>().velocity = new Vector2(Mathf.Sin(WalkingParameters[1] / 180 * (float)Math.PI) * WalkingParameters[0],
				                                                              -Mathf.Cos(WalkingParameters[1] / 180 * (float)Math.PI) * WalkingParameters[0] * Screen.height / Screen.width);
			}
			else if (WalkingType == TypeOfWalking.Sin)
			{
				// 3π/2 points straight down. The sine of the phase swings the direction by up to
				// ±[3] radians around it, and vertical speed is scaled by the screen aspect.
				float angle = (float)(Math.PI / 2 * 3) + WalkingParameters[3] * Mathf.Sin(WalkingParameters[1]);
				float screenAspect = (float) Screen.height / (float) Screen.width;
				_transform.GetComponent<Rigidbody2D>().velocity = new Vector2(WalkingParameters[0] * Mathf.Cos(angle),
				                                                              WalkingParameters[0] * Mathf.Sin(angle) * screenAspect);
			}
		}

		/// <summary>
		/// A spell fires only when the monster is not paralyzed, has a charge and is on layer 9.
		/// CastSpell sets _casting, which paralyzes the monster when CastingTime is positive and
		/// blocks the next cast until casting ends.
		/// </summary>
		private void UseSpells()
		{
			if (!_paralyzed && _spellCharges > 0 && gameObject.layer == 9) // For_monsters_01_normal && no_frozen && no_Casted_now
			{
				// Race
				if (SpellType == MonsterSpell.SpellType.TeleportPurple)
				{
					// Marks only the first nearby non-Windflaw spell as hit and teleports once, so
					// one charge is spent per frame at most.
					for (int i = 0; i < Main.Spells.Count; i++)
					{
						if (Main.Spells[i].GetComponent<Spell>().TypeOfSpell != Spell.TypesOfSpell.Windflaw)
						{
							float distance = Vector2.Distance(_transform.position, Main.Spells[i].transform.position);
							if (distance <= AvoidSpellsRadius)
							{
								Main.Spells[i].GetComponent<Spell>().HitPerformed = true;
								Teleport();
							
								break;
							}	
						}
					}
				}
				
				else if (SpellType == MonsterSpell.SpellType.SummonSkullRed)
				{
					// Summon spells have no trigger condition: they fire whenever a charge is
					// available, and CastSpell consumes it.
					CastSpell();
					LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skull_red, _transform.position, false);
					
				}
				
				else if (SpellType == MonsterSpell.SpellType.SummonSkullEliteRed)
				{
					CastSpell(false);
					LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skull_elite_red, _transform.position, false);
					
				}
				
				else if (SpellType == MonsterSpell.SpellType.SummonSkeletonWarrior)
				{
					CastSpell();
					LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skeleton_warrior, _transform.position, false);
				}
				
				else if (SpellType == MonsterSpell.SpellType.SummonSkeletonWarriorOnFieldBySkull)
				{
					CastSpell(false);
					
					// Spawns at a random point in the rectangle spanned by SpecialPositions[3] and
					// [4].
					float x = UnityEngine.Random.Range(gameObject.GetComponent<Boss>().SpecialPositions[3].x, gameObject.GetComponent<Boss>().SpecialPositions[4].x);
					float y = UnityEngine.Random.Range(gameObject.GetComponent<Boss>().SpecialPositions[3].y, gameObject.GetComponent<Boss>().SpecialPositions[4].y);
					Vector2 spawnPosition = new Vector2(x, y);
					LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skeleton_warrior, spawnPosition, false);
				}
				
				else if (SpellType == MonsterSpell.SpellType.SummonOozeSlime)
				{
					CastSpell();
					LevelGeneration.CreateMonster(TypeOfMonster.Summoned_ooze_slime, _transform.position, false);
				}
				
				// Boss
				else if (SpellType == MonsterSpell.SpellType.ThrowAxe)
				{
					// After throwing, draws random points between SpecialPositions[0] and [1]
					// until one lies at least 2 units away; it becomes the walk target in
					// SetSpeed. The loop ends only once such a point is drawn, so that rectangle
					// must reach beyond that distance.
					CastSpell(false);
					LevelGeneration.CreateMonster(TypeOfMonster.Projectile_throwing_axe, _transform.position + new Vector3(-0.4f, 0.3f, 0f), false);
					
					Vector2 spawnPosition = new Vector2();
					float radius = 0;
					while (radius < 2f)
					{
						spawnPosition = new Vector2(UnityEngine.Random.Range(gameObject.GetComponent<Boss>().SpecialPositions[0].x, gameObject.GetComponent<Boss>().SpecialPositions[1].x),
						                            UnityEngine.Random.Range(gameObject.GetComponent<Boss>().SpecialPositions[0].y, gameObject.GetComponent<Boss>().SpecialPositions[1].y));
						radius = Vector2.Distance(new Vector2(_transform.position.x, _transform.position.y), spawnPosition);
					}
					gameObject.GetComponent<Boss>().SpecialPositions[3] = spawnPosition;
				}
				
				else if (SpellType == MonsterSpell.SpellType.ThrowAxeBurst)
				{
					CastSpell(false);
					LevelGeneration.CreateMonster(TypeOfMonster.Projectile_throwing_axe, _transform.position + new Vector3(-0.4f, 0.3f, 0f), false);
					LevelGeneration.CreateMonster(TypeOfMonster.Projectile_throwing_axe, _transform.position + new Vector3(0.4f, 0.3f, 0f), false);
				}
				
				else if (SpellType == MonsterSpell.SpellType.BattlecryCallHeavySkeleton)
				{
					// The heavy skeleton appears directly in line with the boss horizontally, at
					// the height of SpecialPositions[2].
					CastSpell(false);
					
					Vector2 spawnPosition = new Vector2(_transform.position.x, gameObject.GetComponent<Boss>().SpecialPositions[2].y);
					LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skeleton_heavy, spawnPosition, false);
				}
				
				else if (SpellType == MonsterSpell.SpellType.ThrowPoweredAxe)
				{
					CastSpell(false);
					LevelGeneration.CreateMonster(TypeOfMonster.Projectile_throwing_axe_powered, _transform.position + new Vector3(-0.4f, 0.3f, 0f), false);
					
					Vector2 spawnPosition = new Vector2();
					float radius = 0;
					while (radius < 1.5f)
					{
						spawnPosition = new Vector2(UnityEngine.Random.Range(gameObject.GetComponent<Boss>().SpecialPositions[0].x, gameObject.GetComponent<Boss>().SpecialPositions[1].x),
						                            UnityEngine.Random.Range(gameObject.GetComponent<Boss>().SpecialPositions[0].y, gameObject.GetComponent<Boss>().SpecialPositions[1].y));
						radius = Vector2.Distance(new Vector2(_transform.position.x, _transform.position.y), spawnPosition);
					}
					gameObject.GetComponent<Boss>().SpecialPositions[3] = spawnPosition;
				}
				
				else if (SpellType == MonsterSpell.SpellType.BurstSummonSkullRed)
				{
					// Teleport if avoiding spells
					bool teleportPerformed = false;
					// Finds the first non-Windflaw spell within 2.5 units and marks it as hit,
					// which makes the boss dodge instead of doing the plain skull cast.
					for (int i = 0; i < Main.Spells.Count; i++)
					{
						if (Main.Spells[i].GetComponent<Spell>().TypeOfSpell != Spell.TypesOfSpell.Windflaw)
						{
							float distance = Vector2.Distance(_transform.position, Main.Spells[i].transform.position);
							if (distance <= BossSkeletonMageAvoidSpellsRadius)
							{
								Main.Spells[i].GetComponent<Spell>().HitPerformed = true;
								teleportPerformed = true;
								
								break;
							}	
						}
					}
					if (teleportPerformed)
					{
						// Picks one of two boss voice clips with equal chance.
						if (UnityEngine.Random.Range(0f, 100f) < 50f)
						{
							Sound.PlaySound(gameObject.GetComponent<Boss>().SpecialSounds[1]);
						}
						else
						{
							Sound.PlaySound(gameObject.GetComponent<Boss>().SpecialSounds[2]);
						}
						
						// Swaps the cast effect so the teleport effect shows at the old position
						// (via CastSpell) and at the new one (via AddCastEffects below). Two
						// skulls are left at each spot.
						CastStaticEffect = Effect.TypeOfEffect.Effect_Boss_skeleton_twin_mage_teleport;
						CastSpell();
						LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skull_red, _transform.position + new Vector3(-0.2f, 0f, 0f), false);
						LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skull_red, _transform.position + new Vector3(0.2f, 0f, 0f), false);
						
						Vector2 spawnPosition = new Vector2();
						float radius = 0;
						while (radius < 1.75f)
						{
							spawnPosition = new Vector2(UnityEngine.Random.Range(gameObject.GetComponent<Boss>().SpecialPositions[0].x, gameObject.GetComponent<Boss>().SpecialPositions[1].x),
							                            UnityEngine.Random.Range(gameObject.GetComponent<Boss>().SpecialPositions[0].y, gameObject.GetComponent<Boss>().SpecialPositions[1].y));
							radius = Vector2.Distance(new Vector2(_transform.position.x, _transform.position.y), spawnPosition);
						}
						_transform.position = new Vector3(spawnPosition.x, spawnPosition.y, _transform.position.z);
						
						AddCastEffects();
						
						// From here on, casts by this boss show the summon effect until the next
						// dodge swaps it again.
						CastStaticEffect = Effect.TypeOfEffect.Summon_red_medium;
						LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skull_red, _transform.position + new Vector3(-0.2f, 0f, 0f), false);
						LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skull_red, _transform.position + new Vector3(0.2f, 0f, 0f), false);
					}
					// Skull cast
					else
					{
						CastSpell();
						LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skull_red, _transform.position + new Vector3(-0.2f, 0f, 0f), false);
						LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skull_red, _transform.position + new Vector3(0.2f, 0f, 0f), false);
						LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skull_red, _transform.position + new Vector3(-0.1f, -0.1f, 0f), false);
						LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skull_red, _transform.position + new Vector3(0.1f, -0.1f, 0f), false);
						LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skull_red, _transform.position + new Vector3(0f, -0.2f, 0f), false);
					}
					
					// Both branches also summon a red wizard in line with the boss at
					// SpecialPositions[2].y. They then pick a new walk target at least 1.5 units
					// away.
					Vector2 spawnPositionForMage = new Vector2(_transform.position.x, gameObject.GetComponent<Boss>().SpecialPositions[2].y);
					LevelGeneration.CreateMonster(TypeOfMonster.Skeleton_wizard_red, spawnPositionForMage, false);
					
					Vector2 avoidPosition = new Vector2();
					float spawnPostitionRadius = 0;
					while (spawnPostitionRadius < 1.5f)
					{
						avoidPosition = new Vector2(UnityEngine.Random.Range(gameObject.GetComponent<Boss>().SpecialPositions[0].x, gameObject.GetComponent<Boss>().SpecialPositions[1].x),
						                            UnityEngine.Random.Range(gameObject.GetComponent<Boss>().SpecialPositions[0].y, gameObject.GetComponent<Boss>().SpecialPositions[1].y));
						spawnPostitionRadius = Vector2.Distance(new Vector2(_transform.position.x, _transform.position.y), avoidPosition);
					}
					gameObject.GetComponent<Boss>().SpecialPositions[3] = avoidPosition;
				}
				
				else if (SpellType == MonsterSpell.SpellType.SummonSkeletonWarriorOnFieldByMage)
				{
					CastSpell();
					
					float x = UnityEngine.Random.Range(gameObject.GetComponent<Boss>().SpecialPositions[0].x, gameObject.GetComponent<Boss>().SpecialPositions[1].x);
					float y = UnityEngine.Random.Range(gameObject.GetComponent<Boss>().SpecialPositions[0].y, gameObject.GetComponent<Boss>().SpecialPositions[1].y);
					Vector2 spawnPosition = new Vector2(x, y);
					LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skeleton_warrior, spawnPosition, false);
					
					Vector2 avoidPosition = new Vector2();
					float radius = 0;
					while (radius < 1.5f)
					{
						avoidPosition = new Vector2(UnityEngine.Random.Range(gameObject.GetComponent<Boss>().SpecialPositions[0].x, gameObject.GetComponent<Boss>().SpecialPositions[1].x),
						                            UnityEngine.Random.Range(gameObject.GetComponent<Boss>().SpecialPositions[0].y, gameObject.GetComponent<Boss>().SpecialPositions[1].y));
						radius = Vector2.Distance(new Vector2(_transform.position.x, _transform.position.y), avoidPosition);
					}
					gameObject.GetComponent<Boss>().SpecialPositions[3] = avoidPosition;
				}
			}
		}
		
		/// <summary>
		/// Acts only on layer 9. Damage is multiplied by the element factor of the spell; for
		/// example, 10 fireball damage with DamageFromFire 0.5 removes 5 health. Killing blows
		/// update the matching objective counter and call Kill(true). Surviving hits refresh the
		/// health bar, start blocking and may thaw the monster.
		/// </summary>
		public StateAfterDamage DealDamage(float damage, Spell.TypesOfSpell typeOfSpell, bool unfreeze, bool playSound)
		{
			StateAfterDamage answer = StateAfterDamage.Ignored;
			if (gameObject.layer == 9) // For monsters 01 normal
			{
				#region Damage
				
				float totalDamage = damage * DamageKoefByElement(Spell.ElementBySpell(typeOfSpell));
				if (totalDamage > 0)
				{
					Health -= totalDamage;
					if (Health <= 0) // Killed
					{
						#region Objective

						// Only these five spell types count toward kill objectives; others fall
						// through without effect.
						switch (typeOfSpell)
						{
							case Spell.TypesOfSpell.Fireball:
								Main.ObjectiveFireballMonstersKilled++;
								if (Main.CheckForObjectivesCompletedOrFailed(Balance.Objective.Kill_with_fireball) == Main.ObjectiveState.Completed)
								{
									ObjectiveCompleteTextOverMonster(Balance.ObjectiveProgressText(Main.ObjectiveFireballMonstersKilled, Balance.ActualLevelNumber(Main.CurrentLevel), Balance.Objective.Kill_with_fireball));
								}
								break;
							
							case Spell.TypesOfSpell.Pyroblast:
								Main.ObjectivePyroblastMonstersKilled++;
								if (Main.CheckForObjectivesCompletedOrFailed(Balance.Objective.Kill_with_pyroblast) == Main.ObjectiveState.Completed)
								{
									ObjectiveCompleteTextOverMonster(Balance.ObjectiveProgressText(Main.ObjectivePyroblastMonstersKilled, Balance.ActualLevelNumber(Main.CurrentLevel), Balance.Objective.Kill_with_pyroblast));
								}
								break;
							
							case Spell.TypesOfSpell.Windflaw:
								Main.ObjectiveWindflawMonstersKilled++;
								if (Main.CheckForObjectivesCompletedOrFailed(Balance.Objective.Kill_with_windflaw) == Main.ObjectiveState.Completed)
								{
									ObjectiveCompleteTextOverMonster(Balance.ObjectiveProgressText(Main.ObjectiveWindflawMonstersKilled, Balance.ActualLevelNumber(Main.CurrentLevel), Balance.Objective.Kill_with_windflaw));
								}
								break;
							
							case Spell.TypesOfSpell.Acidcloud:
								Main.ObjectiveAcidcloudMonstersKilled++;
								if (Main.CheckForObjectivesCompletedOrFailed(Balance.Objective.Kill_with_acidcloud) == Main.ObjectiveState.Completed)
								{
									ObjectiveCompleteTextOverMonster(Balance.ObjectiveProgressText(Main.ObjectiveAcidcloudMonstersKilled, Balance.ActualLevelNumber(Main.CurrentLevel), Balance.Objective.Kill_with_acidcloud));
								}
								break;
							
							case Spell.TypesOfSpell.Thunderstorm:
								Main.ObjectiveThunderstormMonstersKilled++;
								if (Main.CheckForObjectivesCompletedOrFailed(Balance.Objective.Kill_with_thunderstorm) == Main.ObjectiveState.Completed)
								{
									ObjectiveCompleteTextOverMonster(Balance.ObjectiveProgressText(Main.ObjectiveThunderstormMonstersKilled, Balance.ActualLevelNumber(Main.CurrentLevel), Balance.Objective.Kill_with_thunderstorm));
								}
								break;
						}

						#endregion
						
						answer = StateAfterDamage.Killed;
						
						// Runs after the objective counters so that completion text appears over
						// the monster before it is removed.
						Kill(true);
					}
					else
					{
						answer = StateAfterDamage.Damaged;
						
						ChangeHealthBar();
						// StartBlocking does nothing when BlockingTime is 0, so such monsters keep
						// walking under fire.
						StartBlocking(playSound);
						
						// Lets a spell whose Unfreeze flag is set shatter the ice immediately
						// instead of waiting for the timer.
						if (_frozen > 0 && unfreeze)
						{
							Unfreeze();
						}
					}
				}
				#endregion
			}
			
			return answer;
		}

		/// <summary>
		/// Draws the objective progress text 0.35 units above the effects centre.
		/// </summary>
		private void ObjectiveCompleteTextOverMonster(string text)
		{
			TextEffect.AddTextEffect(_transform.position + EffectsCenter + ObjectiveCompleteTextShift, TextEffect.TypeOfEffect.ObjectiveMonsters, text, Vector2.zero, -120f, -115f, 1);
		}
		private static readonly Vector3 DebugDamageTextShift = new Vector3(0f, -0.5f, 0f);
		private static readonly Vector3 ObjectiveCompleteTextShift = new Vector3(0f, 0.35f, 0f);

		/// <summary>
		/// Clamps only at MaxHealth; a negative amount could push health below 0 without killing.
		/// </summary>
		private void AddHealth(float addHealth)
		{
			Health += addHealth;
			if (Health > MaxHealth)
			{
				Health = MaxHealth;
			}
			ChangeHealthBar();
		}

		/// <summary>
		/// Acid accumulates across frames up to MaxAcided; Update drains it.
		/// </summary>
		public void DealAcid(float acidAmount)
		{
			_acided += acidAmount;
			if (_acided > MaxAcided)
			{
				_acided = MaxAcided;
			}
		}

		/// <summary>
		/// Elements not listed here take damage unchanged.
		/// </summary>
		private float DamageKoefByElement(Spell.Elements element)
		{
			switch (element)
			{
				case Spell.Elements.Fire:
					return DamageFromFire;
				case Spell.Elements.Freeze:
					return DamageFromFrost;
				case Spell.Elements.Air:
					return DamageFromAir;
				case Spell.Elements.Lightning:
					return DamageFromLightning;
				case Spell.Elements.Acid:
					return DamageFromAcid;
				default:
					return 1f;
			}
		}

		/// <summary>
		/// Hidden at full health except on bosses. Otherwise both sprites are clipped at the health
		/// fraction: at 30 of 100, Filled shows its left 0.3 and Empty is clipped from 0.3 on.
		/// </summary>
		private void ChangeHealthBar()
		{
			if (Health >= MaxHealth && gameObject.GetComponent<Boss>() == null)
			{
				_hpBarTransform.gameObject.SetActive(false);
			}
			else
			{
				_hpBarTransform.FindChild("Empty").GetComponent<tk2dClippedSprite>().ClipRect = new Rect(Health/MaxHealth, 0, 1, 1);
				
				_hpBarTransform.FindChild("Filled").GetComponent<tk2dClippedSprite>().ClipRect = new Rect(0, 0, Health/MaxHealth, 1);
				
				_hpBarTransform.gameObject.SetActive(true);
			}
		}

		private static Color HealthBarColor(float healthPart)
		{
			Color color = new Color();
			
			if (healthPart >= 0.5f)
			{
				color = new Color((1 - healthPart) * 2 * HpBarFilledColorSaturation, HpBarFilledColorSaturation, 0f, HpBarFilledColorTransparency);
			}
			else
			{
				color = new Color(HpBarFilledColorSaturation, healthPart * 2 * HpBarFilledColorSaturation, 0f, HpBarFilledColorTransparency);
			}

			return color;
		}

		/// <summary>
		/// Requested time is scaled by FreezingTime and jittered by ±0.15 seconds. A new freeze
		/// only lengthens the current one: 2 × 0.5 gives about 0.85–1.15 seconds and leaves an
		/// existing 1.5 untouched.
		/// </summary>
		public void DealFreeze(float freezeTime)
		{
			float totalFreeze = freezeTime * FreezingTime;
			if (totalFreeze > 0)
			{
				float addedFreeze = totalFreeze + UnityEngine.Random.Range(- FreezeError, FreezeError);
				if (_frozen < addedFreeze)
				{
					_frozen = addedFreeze;
				}
				
				ChangeStates();
			}
		}

		/// <summary>
		/// Clears the freeze, restores mobility through ChangeStates, and throws three shards in
		/// random directions.
		/// </summary>
		public void Unfreeze()
		{
			_frozen = 0;		
			ChangeStates();
			
			#region Unfreeze_animation

			for (int i = 0; i < UnfreezePartsCount; i++)
			{
				float speed = UnityEngine.Random.Range(UnfreezePartsMinSpeed, UnfreezePartsMaxSpeed);
				float angle = UnityEngine.Random.Range(0f, (float)Math.PI * 2);
				Vector2 partSpeed = new Vector2(speed * Mathf.Cos(angle), speed * Mathf.Sin(angle));
					
				Effect.AddEffect(_transform.position + EffectsCenter, Vector3.one, Effect.TypeOfEffect.Part_unfreeze, false, partSpeed, -25f, -25f, 1f);
			}
			
			#endregion
		}

		/// <summary>
		/// Each hit restarts the full BlockingTime, so sustained fire keeps the monster blocking.
		/// </summary>
		public void StartBlocking(bool playSound = true)
		{
			if (BlockingTime > 0)
			{
				_blocking = BlockingTime;
				ChangeStates();
				
				if (playSound)
				{
					PlaySound(HitSound);
				}
			}
		}

		/// <summary>
		/// Plays one clip chosen at random; an empty array plays nothing.
		/// </summary>
		private void PlaySound(AudioClip[] clip)
		{
			if (clip.Length > 0)	
			{
				int index = UnityEngine.Random.Range(0, clip.Length);
				Sound.PlaySound(clip[index]);
			}
		}

		public void StopBlocking()
		{
			_blocking = 0;		
			ChangeStates();
		}

		/// <summary>
		/// Spends a charge and restarts the refill cooldown. Callers are expected to have checked
		/// that a charge exists.
		/// </summary>
		public void CastSpell(bool castEffect = true, bool castSound = true)
		{
			_spellCharges--;
			SpellChargesCooldown = SpellChargesMaxCooldown;
			if (CastingTime > 0)
			{
				_casting = CastingTime;
				ChangeStates();
			}
			
			if (castEffect)
			{
				AddCastEffects();
			}
			if (castSound)
			{
				PlaySound(CastSound);
			}
		}

		private void StopCasting()
		{
			_casting = 0;		
			ChangeStates();
		}

		/// <summary>
		/// Mobility comes first so velocity is set before the animation switches, and color last so
		/// the tint reflects the current acid level.
		/// </summary>
		public void ChangeStates()
		{
			ChangeMobility();
			ChangeParalyzed();
			ChangeAnimation();
			ChangeColor();
		}

		/// <summary>
		/// Multiplies the terrain tint by the acid tint, so a monster with no acid keeps the plain
		/// terrain color.
		/// </summary>
		private void ChangeColor()
		{
			_sprite.color = Terrain.MonsterColor(Main.CurrentTerrain) * AcidedColor();
		}

		/// <summary>
		/// Interpolates each channel from 1 toward the acid color. At acid 0.5, red is 1 − (1 −
		/// 0.6) × 0.5 = 0.8.
		/// </summary>
		private Color AcidedColor()
		{
			Color result = new Color(1f, 1f, 1f, 1f);
			
			if (_acided > 0f)
			{
				float value = _acided/MaxAcided;
				result = new Color(1f - (1f - _colorMonsterAcided.r) * value, 1f - (1f - _colorMonsterAcided.g) * value, 1f - (1f - _colorMonsterAcided.b) * value, 1f - (1f - _colorMonsterAcided.a) * value);
			}

			return result;
		}

		/// <summary>
		/// Any of the three timers paralyzes the monster. Paralysis stops steering and spell
		/// casting and changes how monster pushes apply.
		/// </summary>
		private void ChangeParalyzed()
		{
			if (_frozen > 0)
			{
				_paralyzed = true;
			}
			else if (_blocking > 0)
			{
				_paralyzed = true;
			}
			else if (_casting > 0)
			{
				_paralyzed = true;
			}
			else
			{
				_paralyzed = false;
			}
		}

		/// <summary>
		/// Only the free branch restores velocity through SetSpeed, which restarts walking after a
		/// freeze, block or cast ends.
		/// </summary>
		private void ChangeMobility()
		{
			if (_frozen > 0)
			{
				_transform.GetComponent<Rigidbody2D>().isKinematic = true;
			}
			else if (_blocking > 0)
			{
				_transform.GetComponent<Rigidbody2D>().isKinematic = true;
			}
			else if (_casting > 0)
			{
				_transform.GetComponent<Rigidbody2D>().isKinematic = true;
			}
			else
			{
				_transform.GetComponent<Rigidbody2D>().isKinematic = false;
				SetSpeed();
			}
		}

		/// <summary>
		/// Priority is frozen, then spawning (the current clip is left alone), then block, then
		/// cast, then movement. StartPlayingFinishingAnimation triggers the finishing clip once,
		/// and MainAnimation is withheld until it ends.
		/// </summary>
		private void ChangeAnimation()
		{
			if (_frozen > 0)
			{
				Animator.Play(AnimationNameFrozen);
			}
			else if (_spawningTimeLeft > 0)
			{
			}
			else if (_blocking > 0)
			{
				Animator.Play(AnimationNameBlock);
			}
			else if (_casting > 0)
			{
				Animator.Play(CastAnimation);
			}
			else
			{
				if (WalkingType == TypeOfWalking.Stand)
				{
					Animator.Play(AnimationNameIdle);
				}
				else
				{
					if (StartPlayingFinishingAnimation)
					{
						Animator.Play(FinishingAnimation);
						StartPlayingFinishingAnimation = false;
						PlayingFinishingAnimation = true;
					}
					if (!PlayingFinishingAnimation)
					{
						Animator.Play(MainAnimation);
					}
				}
			}
		}

		/// <summary>
		/// The _killed flag makes repeat calls do nothing. Acid of at least 0.2 selects acid
		/// debris, otherwise frozen debris if still frozen, otherwise normal debris. Sounds, combo
		/// and the Ice_crusher objective apply only in the Game state. Gold and tutorial progress
		/// apply only when getLoot is true.
		/// </summary>
		public void Kill(bool getLoot)
		{
			if (!_killed)
			{
				_killed = true;
				Health = 0f;

				#region Static_frames

				if (_acided >= MinAcidedForAcidDeathPercent)
				{
					for (int j = 0; j < DeathAcidedEffects.Length; j++)
					{
						for (int i = DeathAcidedEffectsCount[j]; i > 0; i--)
						{
							float speed = UnityEngine.Random.Range(AcidedDeathPartMinSpeed, AcidedDeathPartMaxSpeed);
							float angle = UnityEngine.Random.Range(0f, (float)Math.PI);
							Vector2 effectSpeed = new Vector2(speed * Mathf.Cos(angle), speed * Mathf.Sin(angle));
							
							Effect.AddEffect(_transform.position + EffectsCenter, Vector3.one, DeathAcidedEffects[j], false, effectSpeed, -35f, -25f, 1f);
						}
					}
	            }
				else if (_frozen > 0)
				{
					for (int j = 0; j < DeathFrozenEffects.Length; j++)
					{
						for (int i = DeathFrozenEffectsCount[j]; i > 0; i--)
						{
							float speed = UnityEngine.Random.Range(FrozenDeathPartMinSpeed, FrozenDeathPartMaxSpeed);
							float angle = UnityEngine.Random.Range(0f, (float)Math.PI);
							Vector2 effectSpeed = new Vector2(speed * Mathf.Cos(angle), speed * Mathf.Sin(angle));
							
							Effect.AddEffect(_transform.position + EffectsCenter, Vector3.one, DeathFrozenEffects[j], false, effectSpeed, -35f, -25f, 1f);
						}
					}
				}
				else
				{
					for (int j = 0; j < DeathEffects.Length; j++)
					{
						for (int i = DeathEffectsCount[j]; i > 0; i--)
						{
							float speed = UnityEngine.Random.Range(DeathPartMinSpeed, DeathPartMaxSpeed);
							float angle = UnityEngine.Random.Range(0f, (float)Math.PI);
							Vector2 effectSpeed = new Vector2(speed * Mathf.Cos(angle), speed * Mathf.Sin(angle));
							
							Effect.AddEffect(_transform.position + EffectsCenter, Vector3.one, DeathEffects[j], _frozen > 0f, effectSpeed, -35f, -25f, 1f);
						}
					}
				}
				#endregion

				if (Main.GameState == Main.GameStates.Game)
				{
					PlaySound(DeathSound);
					PlaySound(DeathVoiceSound);

					AddCombo();
					if (_frozen > 0f)
					{
						Main.ObjectiveFrozenMonstersKilled++;
						if (Main.CheckForObjectivesCompletedOrFailed(Balance.Objective.Ice_crusher) == Main.ObjectiveState.Completed)
						{
							ObjectiveCompleteTextOverMonster(Balance.ObjectiveProgressText(Main.ObjectiveFrozenMonstersKilled, Balance.ActualLevelNumber(Main.CurrentLevel), Balance.Objective.Ice_crusher));
						}
					}
				}
				
				if (getLoot)
				{
					// Gold 10 yields ceil(10 × 0.8…1.2), so between 8 and 12 coins.
					DropGold(Mathf.CeilToInt(Gold * UnityEngine.Random.Range(1f - GoldRandomInterval, 1f + GoldRandomInterval)), true);

					#region Tutorial

					// Kills during the fireball tutorial steps advance objective index 1; kills at
					// any other tutorial step advance index 0.
					if (Main.CurrentLevel == 0)
					{
						if (Main.CurrentTutorialStep == Tutorial.TutorialSteps.FireballShow || Main.CurrentTutorialStep == Tutorial.TutorialSteps.FireballPractice)
						{
							Tutorial.ChangeObjectiveProgress(1);
						}
						else
						{
							Tutorial.ChangeObjectiveProgress(0);
						}
						
					}

					#endregion
				}

				// Bosses run their own death handling before the monster object is removed.
				if (gameObject.GetComponent<Boss>() != null) // So boss handling
				{
					gameObject.GetComponent<Boss>().Kill();
				}
				
				RemoveFromGame();
			}
		}

		/// <summary>
		/// Each kill extends the combo window back to the full ComboTime.
		/// </summary>
		private static void AddCombo()
		{
			Main.CurrentCombo++;
			Main.ComboTimeLeft = Main.ComboTime;
			Main.CheckForComboPerformed();
		}

		/// <summary>
		/// Takes the object out of Main.Monsters and queues it for disposal. It does not set
		/// _killed, so direct callers skip the loot and death effects.
		/// </summary>
		public void RemoveFromGame()
		{
			Main.Monsters.Remove(gameObject);
			Main.AddToTrash(gameObject);
		}

		/// <summary>
		/// Truncates to an integer before awarding; the text shows the amount with digit
		/// separators.
		/// </summary>
		private void DropGold(float amount, bool showText)
		{
			int intAmount = (int) amount;
			if (amount != 0)
			{
				if (showText)
				{
					TextEffect.AddTextEffect(_transform.position + EffectsCenter, TextEffect.TypeOfEffect.GoldAdded, "+" + Localization.GetSeparatedNumber(intAmount, true), Vector2.zero, -120f, -115f, 1);
				}
				Player.ChangeGameGold(intAmount);
			}
		}

		/// <summary>
		/// Handles three kinds of overlap. Projectile spells on layer 8 hit once and use up
		/// penetration. Area spells on layer 8 (Windflaw and Acidcloud) act every frame. Other
		/// monsters on layer 9 or 12 push this one away.
		/// </summary>
		private void OnTriggerStay2D(Collider2D other)
		{
			if (other.gameObject.layer == 8 && !other.GetComponent<Spell>().Destroyed && other.GetComponent<Spell>().Projectile && other.GetComponent<Spell>().HitMonsters) // For_projectiles && no_destroyed
			{
				Spell spell = other.GetComponent<Spell>();
				if (spell.MonsterCanBeDamagedByThisSpell(gameObject))
				{
					#region Tutorial
					
					if (Main.CurrentLevel == 0)
					{
						if (spell.TypeOfSpell == Spell.TypesOfSpell.Pyroblast)
						{
							if (Main.CurrentTutorialStep == Tutorial.TutorialSteps.PyroblastShow || Main.CurrentTutorialStep == Tutorial.TutorialSteps.PyroblastPractice)
							{
								Tutorial.ChangeObjectiveProgress(1);
							}
						}
						else if (spell.TypeOfSpell == Spell.TypesOfSpell.Frostblast)
						{
							if (Main.CurrentTutorialStep == Tutorial.TutorialSteps.FrostblastShow || Main.CurrentTutorialStep == Tutorial.TutorialSteps.FrostblastPractice)
							{
								Tutorial.ChangeObjectiveProgress(1);
							}
						}
					}
					
					#endregion
					
					spell.HitPerformed = true;
					RememberMonster(spell);
					
					// Captured before freezing and damage, because penetration may be reduced by
					// the health the monster had.
					float healthForPenetration = Health;

					// Freeze is applied before damage so that a spell with Unfreeze set can
					// shatter the ice it just made.
					DealFreeze(spell.Freeze);
					spell.DealSplashFreeze();
					DealDamage(spell.Damage, spell.TypeOfSpell, spell.Unfreeze, true);

					// Penetration normally drops by the spell's damage. It drops by the pre-hit
					// health instead when the spell freezes but the monster ends unfrozen, or when
					// the spell kills. For example, Damage 10 and Penetration 10 killing a monster
					// with 4 health leaves Penetration 6.
					float decreasePenetration = spell.Damage;
					if (_frozen == 0 && spell.Freeze > 0)
					{
						decreasePenetration = healthForPenetration;
					}
					if (Health <= 0 && spell.Penetration >= 0)
					{
						decreasePenetration = healthForPenetration;
					}

					spell.ExplodeSpellSound();
					spell.Penetration -= decreasePenetration;
					// Skips the explosion visual only when the spell kills and still has
					// penetration left, so it passes through silently.
					if (Health > 0 || spell.Penetration <= 0)
					{
						spell.ExplodeSpellAmination();
					}
					spell.DealSplashDamage();
					
					// Continuing spells are weakened. From the example above, damage becomes 10 ×
					// (0.25 + 0.75 × 0.6) = 7, and penetration is set to 7.
					if (spell.Penetration < 0 || (Health > 0 && spell.Penetration == 0))
					{
						spell.RemoveFromGame();
					}
					else
					{
						spell.Damage = spell.Damage * (0.25f + 0.75f * (spell.Penetration / spell.Damage));
						spell.Penetration = spell.Damage;
					}
				}
			}
			// A separate if from the projectile check, so the monster-push branch below is its
			// else and runs for any layer 9 or 12 collider.
			if (other.gameObject.layer == 8 && !other.GetComponent<Spell>().Projectile)
			{
				Spell spell = other.GetComponent<Spell>();
				if (spell.MonsterCanBeDamagedByThisSpell(gameObject))
				{
					if (spell.TypeOfSpell == Spell.TypesOfSpell.Windflaw)
					{
						float pushingKoef = 0f;
						
						// The square root softens resistance: WindPushForce 0.25 gives a factor of
						// 0.5.
						float pcPower = Mathf.Pow(WindPushForce, 0.5f);
						if (pcPower > 1f)
						{
							pcPower = 1f;
						}
						
						float windStartedAffectY = 1f;
						float monsterOnScreenY = Camera.main.WorldToScreenPoint(_transform.position).y / Screen.height;
						float top = Camera.main.WorldToScreenPoint(Main.PlayerFort.transform.FindChild("Wall").position).y / Screen.height;
						// Push strength is 1 at the wall's screen height and 0 at the top of the
						// screen, clamped to that range. With the wall at 0.2 and the monster at
						// 0.6, the result is 1 − 0.4 / 0.8 = 0.5.
						pushingKoef = 1f - (monsterOnScreenY - top) / (windStartedAffectY - top);

						if (pushingKoef > 1f)
						{
							pushingKoef = 1f;
						}
						if (pushingKoef < 0f)
						{
							pushingKoef = 0f;
						}

						_transform.position = _transform.position +
						                     new Vector3(0f, spell.Push * other.GetComponent<Rigidbody2D>().velocity.y * pushingKoef * pcPower * Time.deltaTime, 0f);

						// Damage is per second here, so each frame deals Damage × deltaTime and
						// plays no hit sound.
						DealDamage(spell.Damage * Time.deltaTime, spell.TypeOfSpell, spell.Unfreeze, false);
					}
					else if (spell.TypeOfSpell == Spell.TypesOfSpell.Acidcloud)
					{
						DealDamage(spell.Damage * Time.deltaTime, spell.TypeOfSpell, spell.Unfreeze, false);
						DealAcid(spell.Acid * Time.deltaTime);
					}
					// Area spells remember each monster they touch; the Windflaw cooldown refresh
					// happens only on the first touch.
					spell.HitPerformed = true;
					RememberMonster(spell);
				}
			}
			else if (other.gameObject.layer == 9 || other.gameObject.layer == 12) // For_monsters_01_normal or No_collison
			{
				// Just push
				float angle = Mathf.Atan2(_transform.position.y - other.transform.position.y, _transform.position.x - other.transform.position.x);
				// The angle points from the other object to this one, so each monster moves only
				// itself away. The other monster's own trigger moves it in turn.
				float distance = (other.transform.position - _transform.position).magnitude;
				float power = 0f;
				// The core push is skipped only when this monster is paralyzed and the other is
				// not, so walkers cannot shove a frozen or blocking monster.
				if (distance <= MonstersPushingCoreRadius)
				{
					if (!_paralyzed || (_paralyzed && other.gameObject.GetComponent<Monster>()._paralyzed))
					{
						power += MonstersPushingCoreSpeed * CollisionPushForce;
					}
				}
				// The outer ring pushes only free monsters. Two free monsters 0.4 apart with
				// CollisionPushForce 1 separate at 1.3 + 0.4 = 1.7 units per second each.
				if (!_paralyzed)
				{
					if (distance <= MonstersPushingRadius)
					{
						power += MonstersPushingSpeed * CollisionPushForce;
					}
				}

				if (power > 0)
				{
					float distancePassed = 0f;
					distancePassed = power * Time.deltaTime;
				
					_transform.position = _transform.position + (new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f) * distancePassed);
				}
			}
		}

		/// <summary>
		/// Registers the monster with the spell only once per spell. For Windflaw, each newly
		/// touched monster refreshes the spell's cooldown by the upgrade's effect.
		/// </summary>
		private void RememberMonster(Spell spell)
		{
			if (FirstHitBySpell(spell))
			{
				spell.RememberMonster(gameObject);
				if (spell.TypeOfSpell == Spell.TypesOfSpell.Windflaw)
				{
					UltimateSpells.CooldownRefresh(Spell.TypesOfSpell.Windflaw, (float)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Windflaw_cooldown_on_hit, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Windflaw_cooldown_on_hit]));
				}
			}
		}
		
		/// <summary>
		/// Linear scan of the spell's DamagedMonsters list for this object.
		/// </summary>
		private bool FirstHitBySpell(Spell spell)
		{
			bool result = true;

			for (int i = 0; i < spell.DamagedMonsters.Count; i++)
			{
				if (spell.DamagedMonsters[i] == gameObject)
				{
					result = false;
					break;
				}
			}
			
			return result;
		}
		
		/// <summary>
		/// Switches to layer 9. From then on the monster can take damage and cast spells.
		/// </summary>
		public void MakeMortal()
		{
			gameObject.layer = 9;
		}

		private void Teleport()
		{
			// The upper limit sits 1.5 units below the top of the screen, but never below the
			// monster's current height, so a teleport never moves it down.
			float upLimit = Camera.main.ScreenToWorldPoint(new Vector2(0, 1f * Screen.height)).y + TeleportationMaxPositionY;
			if (upLimit < _transform.position.y)
			{
				upLimit = _transform.position.y;
			}
			// CastSpell spawns the cast effect at the old position; AddCastEffects after the move
			// adds one at the destination.
			CastSpell();
			
			int direction = 1;
			// Within 2 units of the left edge the monster goes right; within 2 units of the right
			// edge it goes left; in between the side is random.
			if (_transform.position.x >= Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0)).x + TeleportingDistanceFromWall)
			{
				if (_transform.position.x <= Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x - TeleportingDistanceFromWall)
				{
					direction = UnityEngine.Random.Range(0, 2) * 2 - 1;
				}
				else
				{
					direction = -1;
				}
			}
			else
			{
				direction = 1;
			}
			
			// For example, with a limit of 3.5 and a monster at y = 3.2, the raw destination y of
			// 3.95 is capped to 3.5.
			Vector3 destination = _transform.position + new Vector3(TeleportingDistanceX * direction, TeleportingDistanceY, 0f);
			if (destination.y > upLimit)
			{
				destination = new Vector3(destination.x, upLimit, destination.z);
			}
			_transform.position = destination;
			
			AddCastEffects();
		}

		private void AddCastEffects()
		{
			Effect.AddEffect(_transform.position + EffectsCenter, Vector3.one, CastStaticEffect, false, Vector2.zero, -35f, -25f, 1f);
		}
		#endregion
		
		/// <summary>
		/// Looks up the tier by the enum's integer value, so the MonsterClassification tables must
		/// follow TypeOfMonster's order.
		/// </summary>
		public static int GetMonsterTier(TypeOfMonster monsterType)
		{
			return MonsterClassification.MonstersTiers[(int)monsterType];
		}

		public static MonsterClassification.MonsterClass[] GetMonsterClasses(TypeOfMonster monsterType)
		{
			return MonsterClassification.MonstersClasses[(int)monsterType];
		}
	}
}
