/*
 * Runs a boss as a timed state machine on top of the Monster component on the same object. Awake
 * reads the starting state set on the object to pick the boss kind and works out anchor points
 * from the screen size. Start applies that state. Each Update counts the state's timer down and,
 * when it runs out, draws the next state at random. Every state change goes through SetState,
 * which reconfigures the Monster's spell, cooldowns and animations and then calls ChangeStates on
 * it. A health threshold can force an enrage state at any time, and Kill spawns parting
 * projectiles for one boss kind.
 */
using System;
using UnityEngine;

namespace Assets.Scripts
{
    public class Boss : MonoBehaviour
    {
        /// <summary>
        /// States of all boss kinds share one enum, and each kind only moves within its own
        /// prefixed group. None in EnrageState means no enrage is configured.
        /// </summary>
        public enum BossStates
        {
            None,
            BossSkullNormal,
            BossSkullPreparingFocusFire,
            BossSkullFocusFire,
            BossSkullPreparingRaiseSkeletons,
            BossSkullRaiseSkeletons,
            BossSkullRage,

            BossSkeletonTwinWarriorNormal,
            BossSkeletonTwinWarriorRage,
            BossSkeletonTwinWarriorBurst,
            BossSkeletonTwinWarriorBattlecry,

            BossSkeletonTwinMageNormal,
            BossSkeletonTwinMageRage,
        }

        /// <summary>
        /// Set in Awake only when the starting state is one of the three Normal states. Kill
        /// switches on it.
        /// </summary>
        Monster.TypeOfMonster monsterType;

        /// <summary>
        /// The starting value set on the object decides the boss kind in Awake. After that it holds
        /// the live state, which SetState replaces.
        /// </summary>
        public BossStates CurrentBossState;
        /// <summary>
        /// Seconds left in the current state. SetState adds to it rather than overwriting it, so an
        /// overshoot carries over: a timer that ends at -0.02 and then enters FocusFire (+5) gives
        /// 4.98.
        /// </summary>
        public float TimeChangeState;
        /// <summary>
        /// World-space anchor points used by BossAI and SetNextState to hold some states until the
        /// boss reaches a place. Awake rebuilds them for each of the three boss kinds.
        /// </summary>
        public Vector2[] SpecialPositions;

        /// <summary>
        /// Fraction of max health, from 0 to 1, at or below which EnrageState is forced. With 0.35,
        /// a boss at 35 of 100 health enrages.
        /// </summary>
        public float EnrageHealth;
        public BossStates EnrageState;

        /// <summary>
        /// Read by fixed index: entry 0 plays on entering a rage state and entry 1 on battlecry, so
        /// the warrior needs at least two clips.
        /// </summary>
        public AudioClip[] SpecialSounds;

        /// <summary>
        /// Boss skull constants.
        /// </summary>
        const float BossSkullIncreaseTimeOfPreparing = 1f;
        /// <summary>
        /// Skull timings in seconds. The move pair bounds a random draw, and the other values are
        /// added as they are when the matching state begins.
        /// </summary>
        const float BossSkullIncreaseTimeMoveMin = 3f;
        const float BossSkullIncreaseTimeMoveMax = 6f;
        const float BossSkullIncreaseTimeFocusFire = 5f;
        const float BossSkullIncreaseTimeRaiseSkeletons = 5f;

        /// <summary>
        /// Boss skeleton twin warrior constants.
        /// </summary>
        const float BossSkeletonTwinWarriorIncreaseTimeMoveMin = 2f;
        const float BossSkeletonTwinWarriorIncreaseTimeMoveMax = 4f;
        const float BossSkeletonTwinWarriorIncreaseTimeBurst = 2f;
        const float BossSkeletonTwinWarriorIncreaseTimeBattlecry = 3f;

        /// <summary>
        /// Boss skeleton twin mage constants.
        /// </summary>
        const float BossSkeletonTwinMageIncreaseTimeMoveMin = 2.5f;
        const float BossSkeletonTwinMageIncreaseTimeMoveMax = 5f;

        /// <summary>
        /// Distance in world units within which the boss counts as having reached a special
        /// position.
        /// </summary>
        const float EnterStateZoneRadius = 0.25f;

        /// <summary>
        /// Runs before Start, so the anchors exist before the first SetState and BossAI. Each point
        /// is given in screen pixels: x as a fraction of the width, and y measured down from the
        /// top edge in multiples of the width. It is then converted to world space. On a 1080×1920
        /// screen, skull point 2 is pixel (540, 1380). Any other starting state leaves
        /// SpecialPositions and monsterType as they were.
        /// </summary>
        void Awake()
        {
            #region boss skull
            if (CurrentBossState == BossStates.BossSkullNormal)
            {
                monsterType = Monster.TypeOfMonster.Boss_skull;

                SpecialPositions = new Vector2[5];
                // The screen point is passed with depth 0, and the Vector3 result is narrowed to
                // Vector2 on assignment, so z is dropped. Point 0 sits on the left edge, and point
                // 4 lies above the top edge of the screen.
                SpecialPositions[0] = Camera.main.ScreenToWorldPoint(new Vector3(0f, Screen.height - Screen.width * 0.4f, 0f));
                SpecialPositions[1] = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.125f,
                    Screen.height - Screen.width * 0.375f, 0f));
                SpecialPositions[2] = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f,
                    Screen.height - Screen.width * 0.5f, 0f));
                SpecialPositions[3] = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.05f,
                    Screen.height - Screen.width * 0.6f, 0f));
                SpecialPositions[4] = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.95f,
                    Screen.height + Screen.width * 0.05f, 0f));
            }
            #endregion

            #region boss skeleton twin warrior
            else if (CurrentBossState == BossStates.BossSkeletonTwinWarriorNormal)
            {
                monsterType = Monster.TypeOfMonster.Boss_skeleton_twin_warrior;

                // Points 0 and 1 sit near the left and right edges at different heights, point 2
                // is on the left edge near the top, and point 3 is the midpoint of 0 and 1. Point
                // 0's height is the line the warrior must reach before SetNextState lets it
                // attack.
                SpecialPositions = new Vector2[4];
                SpecialPositions[0] = Camera.main.ScreenToWorldPoint(
                    new Vector3(Screen.width * 0.1f,
                        Screen.height - Screen.width * 0.31f, 0f));
                SpecialPositions[1] = Camera.main.ScreenToWorldPoint(
                    new Vector3(Screen.width * 0.9f,
                        Screen.height * 0.85f - Screen.width * 0.31f, 0f));
                SpecialPositions[2] = Camera.main.ScreenToWorldPoint(
                    new Vector3(0f,
                        Screen.height - Screen.width * 0.075f, 0f));
                SpecialPositions[3] = (SpecialPositions[0] + SpecialPositions[1]) / 2;
            }
            #endregion

            #region boss skeleton twin mage
            else if (CurrentBossState == BossStates.BossSkeletonTwinMageNormal)
            {
                monsterType = Monster.TypeOfMonster.Boss_skeleton_twin_mage;

                // The mage builds the same four points as the warrior.
                SpecialPositions = new Vector2[4];
                SpecialPositions[0] = Camera.main.ScreenToWorldPoint(
                    new Vector3(Screen.width * 0.1f,
                        Screen.height - Screen.width * 0.31f, 0f));
                SpecialPositions[1] = Camera.main.ScreenToWorldPoint(
                    new Vector3(Screen.width * 0.9f,
                        Screen.height * 0.85f - Screen.width * 0.31f, 0f));
                SpecialPositions[2] = Camera.main.ScreenToWorldPoint(
                    new Vector3(0f,
                        Screen.height - Screen.width * 0.075f, 0f));
                SpecialPositions[3] = (SpecialPositions[0] + SpecialPositions[1]) / 2;
            }
            #endregion

        }

        void Start()
        {
            // Applies the starting state's timer, spell and animation. On this call lastBossState
            // inside SetState equals the new state, so no finishing animation is queued.
            SetState(CurrentBossState);
        }

        void Update()
        {
            BossAI();
        }

        /// <summary>
        /// Runs every frame. It first checks for enrage, then decides whether the state timer may
        /// run. Skull rage freezes the timer, and the two skull preparing states hold it until the
        /// boss is near their anchor. Only then is TimeChangeState reduced, and at zero or below
        /// SetNextState picks the next state. If SetNextState does not change the state, the timer
        /// stays at or below zero, so SetNextState runs again on the next frame.
        /// </summary>
        private void BossAI()
        {
            bool changeState = true;
            // Fetched every frame, so the Monster must be on the same GameObject. The fraction is
            // health over max, e.g. 30 of 100 gives 0.3.
            var monster = GetComponent<Monster>();
            float currentHealth = monster.Health;
            float totalHealth = monster.MaxHealth;
            float currentHealthPct = currentHealth / totalHealth;

            // Skipped when no enrage state is set or the boss is already in it, so the enrage
            // state and its extra 100 s are not applied again every frame.
            if (EnrageState != BossStates.None && CurrentBossState != EnrageState)
            {
                if (currentHealthPct <= EnrageHealth)
                {
                    SetState(EnrageState);
                }
            }

            // Skull rage never leaves on its own: the timer is frozen, so SetNextState is never
            // reached.
            if (CurrentBossState == BossStates.BossSkullRage)
            {
                changeState = false;
            }

            // The focus-fire anchor counts on either side of the screen: point 1 or its mirror
            // across x = 0. The timer stays frozen only while the boss is farther than 0.25 from
            // both.
            if (CurrentBossState == BossStates.BossSkullPreparingFocusFire)
            {
                if (Vector2.Distance(SpecialPositions[1], new Vector2(transform.position.x, transform.position.y)) > EnterStateZoneRadius)
                {
                    if (Vector2.Distance(new Vector2(-SpecialPositions[1].x, SpecialPositions[1].y), new Vector2(transform.position.x, transform.position.y)) > EnterStateZoneRadius)
                    {
                        changeState = false;
                    }
                }
            }
            // Raise-skeletons waits until the boss is within 0.25 of point 2.
            if (CurrentBossState == BossStates.BossSkullPreparingRaiseSkeletons)
            {
                if (Vector2.Distance(SpecialPositions[2], new Vector2(transform.position.x, transform.position.y)) > EnterStateZoneRadius)
                {
                    changeState = false;
                }
            }

            // Counts down in frame time. Because SetState adds to the timer, the negative
            // remainder left here slightly shortens the next state.
            if (changeState)
            {
                TimeChangeState -= Time.deltaTime;

                if (TimeChangeState <= 0)
                {
                    SetNextState();
                }
            }
        }

        void SetNextState()
        {
            // Random.Range with int arguments returns a whole number from 0 to 99, so "< 50" is a
            // 50% chance, "< 65" is 65% and "< 70" is 70%.
            float lottery = UnityEngine.Random.Range(0, 100);
            // Skull cycle: Normal splits evenly between the two preparing states, and each
            // preparing state leads to its attack. Each attack returns to Normal 70% of the time,
            // or else goes to the other attack's preparing state.
            if (CurrentBossState == BossStates.BossSkullNormal)
            {
                if (lottery < 50)
                {
                    SetState(BossStates.BossSkullPreparingFocusFire);
                }
                else
                {
                    SetState(BossStates.BossSkullPreparingRaiseSkeletons);
                }

            }
            else if (CurrentBossState == BossStates.BossSkullPreparingFocusFire)
            {
                SetState(BossStates.BossSkullFocusFire);
            }
            else if (CurrentBossState == BossStates.BossSkullPreparingRaiseSkeletons)
            {
                SetState(BossStates.BossSkullRaiseSkeletons);
            }
            else if (CurrentBossState == BossStates.BossSkullFocusFire)
            {
                if (lottery < 70)
                {
                    SetState(BossStates.BossSkullNormal);
                }
                else
                {
                    SetState(BossStates.BossSkullPreparingRaiseSkeletons);
                }
            }
            else if (CurrentBossState == BossStates.BossSkullRaiseSkeletons)
            {
                if (lottery < 70)
                {
                    SetState(BossStates.BossSkullNormal);
                }
                else
                {
                    SetState(BossStates.BossSkullPreparingFocusFire);
                }
            }

            else if (CurrentBossState == BossStates.BossSkeletonTwinWarriorNormal)
            {
                // The warrior attacks only at or below point 0's height: 65% burst, 35% battlecry.
                // Higher up, the timer is set to 0, so next frame's decrement makes it negative
                // and this check repeats until the boss gets down there.
                if (transform.position.y <= SpecialPositions[0].y)
                {
                    if (lottery < 65)
                    {
                        SetState(BossStates.BossSkeletonTwinWarriorBurst);
                    }
                    else
                    {
                        SetState(BossStates.BossSkeletonTwinWarriorBattlecry);
                    }
                }
                else
                {
                    TimeChangeState = 0f;
                }
            }
            else if (CurrentBossState == BossStates.BossSkeletonTwinWarriorBurst)
            {
                // Both warrior attacks return to Normal, which draws a fresh move time of 2 to 4
                // s.
                SetState(BossStates.BossSkeletonTwinWarriorNormal);
            }
            else if (CurrentBossState == BossStates.BossSkeletonTwinWarriorBattlecry)
            {
                SetState(BossStates.BossSkeletonTwinWarriorNormal);
            }

            else if (CurrentBossState == BossStates.BossSkeletonTwinMageNormal)
            {

            }
        }

        /// <summary>
        /// Records the previous state and sets the new one. It then adds the new state's duration
        /// to TimeChangeState and reconfigures the Monster: spell type, charge cooldown and its
        /// starting value, casting time and main animation. Move states start the cooldown at its
        /// full value, while attack and rage states start it at 0. A state with no case here only
        /// changes CurrentBossState, and ChangeStates on the Monster still runs.
        /// </summary>
        public void SetState(BossStates newState)
        {
            BossStates lastBossState = CurrentBossState;
            CurrentBossState = newState;
            var monster = GetComponent<Monster>();
            switch (newState)
            {
                #region BossSkullPreparingFocusFire
                case BossStates.BossSkullPreparingFocusFire:
                    {
                        // Preparing states cast nothing for 1 s, plus however long the boss takes
                        // to reach its anchor, since BossAI holds the timer until then.
                        TimeChangeState += BossSkullIncreaseTimeOfPreparing;
                        monster.SpellType = MonsterSpell.SpellType.None;
                        // When leaving RaiseSkeletons, whose loop is castloop2, this also queues
                        // stop_castloop2 as a finishing animation. The same check appears in the
                        // other preparing state and in Normal.
                        if (lastBossState == BossStates.BossSkullRaiseSkeletons)
                        {
                            monster.MainAnimation = "prepare";
                            monster.FinishingAnimation = "stop_castloop2";
                            monster.StartPlayingFinishingAnimation = true;
                        }
                        else
                        {
                            monster.MainAnimation = "prepare";
                        }
                        break;
                    }
                #endregion

                #region BossSkullPreparingRaiseSkeletons
                case BossStates.BossSkullPreparingRaiseSkeletons:
                    {
                        TimeChangeState += BossSkullIncreaseTimeOfPreparing;
                        monster.SpellType = MonsterSpell.SpellType.None;
                        if (lastBossState == BossStates.BossSkullRaiseSkeletons)
                        {
                            monster.MainAnimation = "prepare";
                            monster.FinishingAnimation = "stop_castloop2";
                            monster.StartPlayingFinishingAnimation = true;
                        }
                        else
                        {
                            monster.MainAnimation = "prepare";
                        }
                        break;
                    }
                #endregion

                #region BossSkullNormal
                case BossStates.BossSkullNormal:
                    {
                        // Float overload of Random.Range, so the move time is any value from 3 to
                        // 6 seconds.
                        TimeChangeState += UnityEngine.Random.Range(BossSkullIncreaseTimeMoveMin,
                            BossSkullIncreaseTimeMoveMax);
                        monster.SpellType = MonsterSpell.SpellType.SummonSkullEliteRed;
                        monster.SpellChargesMaxCooldown = 1.25f;
                        monster.SpellChargesCooldown = monster.SpellChargesMaxCooldown;
                        monster.CastingTime = 0.275f;
                        if (lastBossState == BossStates.BossSkullRaiseSkeletons)
                        {
                            monster.MainAnimation = "move";
                            monster.FinishingAnimation = "stop_castloop2";
                            monster.StartPlayingFinishingAnimation = true;
                        }
                        else
                        {
                            monster.MainAnimation = "move";
                        }
                        break;
                    }
                #endregion

                #region BossSkullFocusFire
                case BossStates.BossSkullFocusFire:
                    {
                        TimeChangeState += BossSkullIncreaseTimeFocusFire;
                        monster.SpellType = MonsterSpell.SpellType.SummonSkullEliteRed;
                        // Focus fire keeps the same spell as Normal but cuts the charge cooldown
                        // from 1.25 s to 0.30 s and removes the 0.275 s cast time, for 5 s.
                        monster.SpellChargesMaxCooldown = 0.30f;
                        monster.SpellChargesCooldown = 0f;
                        monster.CastingTime = 0f;
                        monster.MainAnimation = "castloop";
                        break;
                    }
                #endregion

                #region BossSkullRaiseSkeletons
                case BossStates.BossSkullRaiseSkeletons:
                    {
                        TimeChangeState += BossSkullIncreaseTimeRaiseSkeletons;
                        monster.SpellType = MonsterSpell.SpellType.SummonSkeletonWarriorOnFieldBySkull;
                        monster.SpellChargesMaxCooldown = 0.30f;
                        monster.SpellChargesCooldown = 0f;
                        monster.CastingTime = 0f;
                        monster.MainAnimation = "castloop2";
                        break;
                    }
                #endregion

                #region BossSkullRage
                case BossStates.BossSkullRage:
                    {
                        // Adding 100 s keeps a rage state in place. Skull rage also has its timer
                        // frozen in BossAI.
                        TimeChangeState += 100f;
                        monster.SpellType = MonsterSpell.SpellType.SummonSkullEliteRed;
                        monster.SpellChargesMaxCooldown = 0.35f;
                        monster.SpellChargesCooldown = 0f;
                        monster.CastingTime = 0f;
                        monster.MainAnimation = "rage";
                        break;
                    }
                #endregion

                #region BossSkeletonTwinWarriorNormal
                case BossStates.BossSkeletonTwinWarriorNormal:
                    {
                        // Float draw, any value from 2 to 4 seconds.
                        TimeChangeState += UnityEngine.Random.Range(BossSkeletonTwinWarriorIncreaseTimeMoveMin, 
                            BossSkeletonTwinWarriorIncreaseTimeMoveMax);
                        monster.SpellType = MonsterSpell.SpellType.ThrowAxe;
                        monster.SpellChargesMaxCooldown = 1.75f;
                        monster.SpellChargesCooldown = monster.SpellChargesMaxCooldown;
                        monster.CastingTime = 0.50f;
                        monster.MainAnimation = "move";
                        break;
                    }
                #endregion

                #region BossSkeletonTwinWarriorBurst
                case BossStates.BossSkeletonTwinWarriorBurst:
                    {
                        TimeChangeState += BossSkeletonTwinWarriorIncreaseTimeBurst;
                        monster.SpellType = MonsterSpell.SpellType.ThrowAxeBurst;
                        monster.SpellChargesMaxCooldown = 0.55f;
                        monster.SpellChargesCooldown = 0;
                        monster.CastingTime = 0f;
                        monster.MainAnimation = "castloop";
                        break;
                    }
                #endregion

                #region BossSkeletonTwinWarriorBattlecry
                case BossStates.BossSkeletonTwinWarriorBattlecry:
                    {
                        TimeChangeState += BossSkeletonTwinWarriorIncreaseTimeBattlecry;
                        monster.SpellType = MonsterSpell.SpellType.BattlecryCallHeavySkeleton;
                        monster.SpellChargesMaxCooldown = 0.45f;
                        monster.SpellChargesCooldown = 0;
                        monster.CastingTime = 0f;
                        monster.MainAnimation = "castloop2";
                        // Requires SpecialSounds to have at least two entries.
                        Sound.PlaySound(SpecialSounds[1]);
                        break;
                    }
                #endregion

                #region BossSkeletonTwinWarriorRage
                case BossStates.BossSkeletonTwinWarriorRage:
                    {
                        TimeChangeState += 100f;
                        monster.SpellType = MonsterSpell.SpellType.ThrowPoweredAxe;
                        monster.SpellChargesMaxCooldown = 1.25f;
                        monster.SpellChargesCooldown = 0f;
                        monster.CastingTime = 0.5f;
                        monster.MainAnimation = "rage";
                        monster.CastAnimation = "cast2";
                        // Warrior rage sets the first walking parameter to 2.25 and swaps the cast
                        // animation to cast2. It also plays SpecialSounds[0] and spawns a head
                        // effect 0.9 units above the boss.
                        monster.WalkingParameters[0] = 2.25f;
                        Sound.PlaySound(SpecialSounds[0]);
                        Effect.AddEffect(transform.position + new Vector3(0f, 0.9f, 0f), Vector3.one, Effect.TypeOfEffect.Part_boss_skeleton_twin_warrior_head, false,
                            new Vector2(), -35f, -25f, 1f);
                        break;
                    }
                #endregion

                #region BossSkeletonTwinMageNormal
                case BossStates.BossSkeletonTwinMageNormal:
                    {
                        // Float draw, any value from 2.5 to 5 seconds.
                        TimeChangeState += UnityEngine.Random.Range(BossSkeletonTwinMageIncreaseTimeMoveMin,
                            BossSkeletonTwinMageIncreaseTimeMoveMax);
                        monster.SpellType = MonsterSpell.SpellType.BurstSummonSkullRed;
                        monster.SpellChargesMaxCooldown = 3.50f;
                        monster.SpellChargesCooldown = monster.SpellChargesMaxCooldown;
                        monster.CastingTime = 0.9f;
                        monster.MainAnimation = "move";
                        break;
                    }
                #endregion

                #region BossSkeletonTwinMageRage
                case BossStates.BossSkeletonTwinMageRage:
                    {
                        TimeChangeState += 100f;
                        monster.SpellType = MonsterSpell.SpellType.SummonSkeletonWarriorOnFieldByMage;
                        monster.SpellChargesMaxCooldown = 0.75f;
                        monster.SpellChargesCooldown = 0f;
                        monster.CastingTime = 0f;
                        monster.MainAnimation = "rage";
                        // Mage rage sets the first walking parameter to 3.25 and plays
                        // SpecialSounds[0].
                        monster.WalkingParameters[0] = 3.25f;
                        Sound.PlaySound(SpecialSounds[0]);
                        break;
                    }
                #endregion
            }
            // Runs for every state, including ones with no case above.
            monster.ChangeStates();
        }

        /// <summary>
        /// Only the twin warrior has a case. It spawns two powered throwing axes 0.4 units to each
        /// side and 0.3 up, plus three plain axes at different offsets above the boss. Every other
        /// kind spawns nothing, including a boss whose monsterType was never set in Awake.
        /// </summary>
        public void Kill()
        {
            switch(monsterType)
            {
                case Monster.TypeOfMonster.Boss_skeleton_twin_warrior:
                    {
                        LevelGeneration.CreateMonster(
                            Monster.TypeOfMonster.Projectile_throwing_axe_powered,
                            transform.position + new Vector3(-0.4f, 0.3f, 0f), false);
                        LevelGeneration.CreateMonster(
                            Monster.TypeOfMonster.Projectile_throwing_axe_powered,
                            transform.position + new Vector3(0.4f, 0.3f, 0f), false);

                        LevelGeneration.CreateMonster(
                            Monster.TypeOfMonster.Projectile_throwing_axe,
                            transform.position + new Vector3(0.3f, 0.7f, 0f), false);
                        LevelGeneration.CreateMonster(
                            Monster.TypeOfMonster.Projectile_throwing_axe,
                            transform.position + new Vector3(-0.3f, 0.5f, 0f), false);
                        LevelGeneration.CreateMonster(
                            Monster.TypeOfMonster.Projectile_throwing_axe,
                            transform.position + new Vector3(0f, 0.3f, 0f), false);
                        break;
                    }
            }
        }
    }
}
