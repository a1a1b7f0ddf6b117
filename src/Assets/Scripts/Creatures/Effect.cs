/*
 * Runs short-lived visual effects (particles, explosions, debris) as pooled GameObjects.
 * CreateEffectsPool fills Main.EffectsPool with inactive copies of one prefab. AddEffect takes the
 * first pooled copy, moves it under Main.EffectsParent, applies a per-type preset (sprite name,
 * velocity, gravity, spin, lifetime, starting rotation), activates it and records it in
 * Main.Effects. Each live effect moves in FixedUpdate and fades in Update until its life runs out,
 * and RemoveEffect then returns it to the pool. Thunderstorm is the one exception: it is
 * instantiated from its own prefab on every call, animates its own child sprites and is destroyed
 * when done.
 */
using System;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Component on each effect instance. Static members manage the pool and create effects.
    /// Instance members hold one effect's motion and lifetime, which AddEffect rewrites each time a
    /// pooled instance is reused.
    /// </summary>
    public class Effect : MonoBehaviour
    {
        /// <summary>
        /// Names matter at run time. For pooled types, AddEffect lowercases the member name and
        /// uses it as the tk2d sprite name, so Break_wall_1 looks up "break_wall_1". For special
        /// types, the unchanged name is appended to a Resources prefab path. Renaming a member
        /// therefore changes which asset is loaded.
        /// </summary>
        public enum TypeOfEffect
        {
            // Commons
            // Attack
            Part_flame,                 Part_fire,                 Part_inferno,
            Part_skull,                 Part_bone,                 Part_rib,
            Part_gold,                  Part_coin,
            Part_magic,                 Part_mana,                 Part_bottle,
            Explode_pyroblast,          Explode_fireball,
            Explode_frostblast,         Part_ice,                  Part_freeze,                Part_giant_coin,                Part_snow,                  Explode_frostbolt,
            Explode_shock,              Part_shock,                Part_lightning,
            Part_storm,
            // Walk
            Part_blink,                 Part_teleport,
            // Places
            Wrong_zone,
            // Walls
            Part_wall_stone,            Part_wall_shard,
            Break_wall_1,               Break_wall_2,               Break_wall_3,               Break_wall_4,               Break_wall_5,
            Effect_teleport,
            // Hero
            Part_cinematic_logo,        Explode_cinematic_logo,     Part_casting_medium,        Part_casting_small,
            // Monsters
            // Frozen
            Part_unfreeze,              Part_frozen_skull,          Part_frozen_bone_1,         Part_frozen_bone_2,         Part_frozen_bone_3,
            // Undead
            Part_stone,                 Part_rock,
            Part_slime,                 Part_ooze,                  
            Part_slime_frozen,          Part_ooze_frozen,
            // Living
            Part_acidcloud_small,       Part_acidcloud_big,         Part_acid_death_small,       Part_acid_death_big,
            // Special
            Thunderstorm,
            Summon_red_small,           Summon_red_medium,
            Raise_dead_red_medium,
            // Bosses
            // Skeleton Leviathan
            Part_boss_skull_left,       Part_boss_skull_right,      Part_boss_skull_down,
            Part_boss_skull_back,
            Explode_boss_skull,
            // Skeleton Twin Warrior Thrower
            Part_throwing_axe_death,    Part_throwing_axe_frozen,
            // Skeleton Twin Warrior
            Part_boss_skeleton_twin_warrior_left,   Part_boss_skeleton_twin_warrior_right,  Part_boss_skeleton_twin_warrior_back, Part_boss_skeleton_twin_warrior_head,
            // Skeleton Twin Mage
            Part_boss_skeleton_twin_mage_death,
            Effect_Boss_skeleton_twin_mage_teleport
        }

        /// <summary>
        /// Read only by CreateEffectsPool, so it sets how many pooled effects exist. Changing it
        /// after the pool is built does not resize the pool. Once every pooled instance is in use,
        /// further non-special AddEffect calls are dropped.
        /// </summary>
        public static int MaxEffectsCount = 500;

        /// <summary>
        /// Local x/y offset of about -0.0333 units, given to a sprite whose atlas region has an odd
        /// pixel width or height greater than 2. It is applied separately per axis in AddEffect.
        /// </summary>
        private const float ShiftForOddSprites = -1f / 30f;

        /// <summary>
        /// Total lifetime of a thunderstorm in seconds. AddEffect uses it as both ends of the
        /// random life range, so each storm lasts exactly 0.25 s.
        /// </summary>
        private const float    ThunderstormLife = 0.25f;
        /// <summary>
        /// Angular speed, in radians per second, passed to Mathf.Sin for the flash alpha. One full
        /// cycle takes 2π/100 ≈ 0.063 s, so the flash pulses about four times during a 0.25 s
        /// storm.
        /// </summary>
        private const float    ThunderstormFlashBlinkingSpeed = 100f;
        /// <summary>
        /// Lower and upper bounds of the flash alpha. The sine term maps into this range, so the
        /// flash alpha moves between 0 and 0.25.
        /// </summary>
        private const float    ThunderstormFlashMinTransparency = 0f;
        private const float    ThunderstormFlashMaxTransparency = 0.25f;
        /// <summary>
        /// Split point of 0.125 s of remaining life. Lightning_1 is shown while more than this
        /// remains and Lightning_2 for the rest, so each bolt gets half of the storm.
        /// </summary>
        private const float    ThunderstormLightningChangeAfterTime = ThunderstormLife / 2f;
        /// <summary>
        /// Alpha range for whichever lightning sprite is active, 0.15 to 0.25, so a visible bolt
        /// never drops fully transparent while it is shown.
        /// </summary>
        private const float    ThunderstormLightningMinTransparency = 0.15f;
        private const float    ThunderstormLightningMaxTransparency = 0.25f;
        /// <summary>
        /// Lightning pulses at half the flash speed: one cycle takes 2π/50 ≈ 0.126 s, about one
        /// cycle per bolt half.
        /// </summary>
        private const float    ThunderstormLightningBlinkingSpeed = 50f;

        /// <summary>
        /// RGB used for the Flash child sprite. Only its r, g and b are read; the alpha is
        /// recomputed every frame.
        /// </summary>
        private static Color _thunderstormColor = new Color(0.65f, 0.65f, 1f);

        /// <summary>
        /// Multiplied channel by channel with the terrain's monster color when Frozen is set. A
        /// white terrain color (1, 1, 1) gives (0.5, 0.75, 1).
        /// </summary>
        private static Color _frozenEffectColor = new Color(0.5f, 0.75f, 1f);

        /// <summary>
        /// Multiplier on Physics2D.gravity, added into _velocity on each physics step. At 0 the
        /// gravity step is skipped entirely. AddEffect overwrites it on every reuse.
        /// </summary>
        public float GravityScale;
        /// <summary>
        /// Spin in degrees per second around z, applied in Update. AddEffect flips its sign at
        /// random, so only the magnitude of a preset matters.
        /// </summary>
        public float RotationSpeed;
        /// <summary>
        /// Chooses the cold-tinted color path in ChangeColor. Special effects return before this is
        /// read, so it has no visible effect on them.
        /// </summary>
        public bool  Frozen;
        
        /// <summary>
        /// Cached in Awake so per-frame movement and rotation do not go through the transform
        /// property each time.
        /// </summary>
        private Transform        _transform;

        /// <summary>
        /// Decides, through IsSpecialEffect, whether ChangeColor animates thunderstorm children and
        /// whether RemoveEffect pools or destroys the object.
        /// </summary>
        private TypeOfEffect     _effectType;
        /// <summary>
        /// Units per second. AddEffect sets it from the preset or customMoveSpeed, and FixedUpdate
        /// changes it only through gravity.
        /// </summary>
        private Vector2          _velocity = new Vector2(0f, 0f);

        /// <summary>
        /// _maxLife is the randomly drawn full lifetime. _life counts down from it, or from a
        /// fraction of it, and their ratio is used as the sprite alpha, so an effect fades linearly
        /// to transparent at the moment it is removed.
        /// </summary>
        private float            _maxLife;
        private float            _life;

        /// <summary>
        /// Stay null if the prefab lacks the named child. ChangeColor checks for null before
        /// tinting, so a missing child only skips that sprite.
        /// </summary>
        private tk2dSprite _frontSprite;
        private tk2dSprite _backSprite;

        /// <summary>
        /// Awake runs once per instance, so these cached references survive every trip through the
        /// pool. AddEffect reconfigures the same two children by name on each reuse.
        /// </summary>
        void Awake()
        {
            _transform = transform;

            // The child is looked up twice, once for the null test and once to read its component.
            // The null test keeps GetComponent from being called on a missing child.
            if (_transform.FindChild("Sprite_Front") != null)
            {
                _frontSprite = _transform.FindChild("Sprite_Front").GetComponent<tk2dSprite>();
            }

            if (_transform.FindChild("Sprite_Back") != null)
            {
                _backSprite = _transform.FindChild("Sprite_Back").GetComponent<tk2dSprite>();
            }
        }

        /// <summary>
        /// Start runs only once in a component's life, before its first Update. It applies the
        /// starting tint on first use. On later reuses from the pool it does not run again, and
        /// Update's per-frame ChangeColor takes over.
        /// </summary>
        void Start() 
        {
            ChangeColor();
        }

        /// <summary>
        /// Moves the effect by simple integration without a Rigidbody2D. Velocity is updated before
        /// position, so gravity already affects the same step's displacement. With gravity (0,
        /// -9.81), GravityScale 0.5 and a 0.02 s fixed step, the y velocity drops by about 0.098
        /// per step.
        /// </summary>
        void FixedUpdate() 
        {
            if (GravityScale != 0f)
            {
                _velocity += GravityScale * Physics2D.gravity * Time.fixedDeltaTime;
            }

            // Only x and y move. z stays at the 0 that AddEffect set, and depth comes from the
            // children's local z.
            _transform.position += new Vector3(_velocity.x, _velocity.y, 0f) * Time.fixedDeltaTime;
        }

        /// <summary>
        /// Counts the lifetime down in frame time, while motion uses fixed time. The two loops are
        /// independent, so an effect's path length depends on how many physics steps fit into its
        /// life.
        /// </summary>
        void Update()
        {
            _life -= Time.deltaTime;
            // When life reaches zero the effect is removed instead of recolored, so alpha is never
            // computed from a negative life.
            if (_life <= 0f)
            {
                RemoveEffect();
            }
            else
            {
                ChangeColor();
            }
            // Runs even in the frame the effect was removed. The transform is still valid because
            // deactivation keeps it and Destroy is deferred to the end of the frame.
            _transform.Rotate(0f, 0f, RotationSpeed * Time.deltaTime);
        }

        /// <summary>
        /// Sets the sprite colors for the current moment of the effect's life. It is called once in
        /// Start and then every frame from Update while life remains.
        /// </summary>
        private void ChangeColor()
        {
            // Colors
            if (IsSpecialEffect(_effectType))
            {
                // Elapsed time is _maxLife - _life, so each pulse starts at the midpoint of its
                // range: at t = 0 the sine is 0 and the flash alpha is 0.125. At t ≈ 0.0157 s,
                // 100·t ≈ π/2 and the flash reaches its peak of 0.25.
                switch (_effectType)
                {
                    case TypeOfEffect.Thunderstorm:
                    {
                        float alpha = ThunderstormFlashMinTransparency + (ThunderstormFlashMaxTransparency - ThunderstormFlashMinTransparency) * (0.5f + 0.5f * Mathf.Sin((_maxLife - _life) * ThunderstormFlashBlinkingSpeed));
                        // The child is found by name on every frame, so the thunderstorm prefab
                        // must keep a child called "Flash" holding a tk2dSprite.
                        transform.FindChild("Flash").GetComponent<tk2dSprite>().color = new Color(_thunderstormColor.r, _thunderstormColor.g, _thunderstormColor.b, alpha);
                        // The test here (life above the split) and the one below (life at or below
                        // it) are exact complements. At any moment one lightning sprite pulses and
                        // the other has alpha 0.
                        if (_life > ThunderstormLightningChangeAfterTime)
                        {
                            alpha = ThunderstormLightningMinTransparency + (ThunderstormLightningMaxTransparency - ThunderstormLightningMinTransparency) * (0.5f + 0.5f * Mathf.Sin((_maxLife - _life) * ThunderstormLightningBlinkingSpeed));
                        }
                        else
                        {
                            alpha = 0f;
                        }
                        // Lightning sprites keep their own white RGB; only alpha changes.
                        transform.FindChild("Lightning_1").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, alpha);
                        if (_life <= ThunderstormLightningChangeAfterTime)
                        {
                            alpha = ThunderstormLightningMinTransparency + (ThunderstormLightningMaxTransparency - ThunderstormLightningMinTransparency) * (0.5f + 0.5f * Mathf.Sin((_maxLife - _life) * ThunderstormLightningBlinkingSpeed));
                        }
                        else
                        {
                            alpha = 0f;
                        }
                        transform.FindChild("Lightning_2").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, alpha);
                        break;
                    }
                }
                // Special effects end here, so neither the terrain tint nor the Frozen tint
                // touches their sprites.
                return;
            }

            // Both branches use life/maxLife as alpha. For example, maxLife 0.5 after 0.2 s leaves
            // life 0.3 and alpha 0.6. The terrain color is fetched again every frame, so live
            // effects follow a change of Main.CurrentTerrain immediately.
            if (Frozen)
            {
                if (_frontSprite != null)
                {
                    // Each channel of the terrain monster color is scaled by the frozen tint; the
                    // alpha is the remaining-life ratio.
                    _frontSprite.color = new Color(Terrain.MonsterColor(Main.CurrentTerrain).r * _frozenEffectColor.r,
                        Terrain.MonsterColor(Main.CurrentTerrain).g * _frozenEffectColor.g,
                        Terrain.MonsterColor(Main.CurrentTerrain).b * _frozenEffectColor.b,
                        _life / _maxLife);
                }
                if (_backSprite != null)
                {
                    _backSprite.color = new Color(Terrain.MonsterColor(Main.CurrentTerrain).r * _frozenEffectColor.r,
                        Terrain.MonsterColor(Main.CurrentTerrain).g * _frozenEffectColor.g,
                        Terrain.MonsterColor(Main.CurrentTerrain).b * _frozenEffectColor.b,
                        _life / _maxLife);
                }
            }
            else
            {
                // Unfrozen effects take the terrain monster color unchanged, with only alpha
                // fading.
                if (_frontSprite != null)
                {
                    _frontSprite.color = new Color(Terrain.MonsterColor(Main.CurrentTerrain).r,
                        Terrain.MonsterColor(Main.CurrentTerrain).g,
                        Terrain.MonsterColor(Main.CurrentTerrain).b,
                        _life / _maxLife);
                }
                if (_backSprite != null)
                {
                    _backSprite.color = new Color(Terrain.MonsterColor(Main.CurrentTerrain).r,
                        Terrain.MonsterColor(Main.CurrentTerrain).g,
                        Terrain.MonsterColor(Main.CurrentTerrain).b,
                        _life / _maxLife);
                }
            }
        }

        /// <summary>
        /// Builds the pool once. It must run before any non-special AddEffect, and Main.EffectsPool
        /// must already exist. Each call adds MaxEffectsCount more instances, so a second call
        /// doubles the pool. Being a child of Main.EffectsPool is what marks an instance as free.
        /// </summary>
        public static void CreateEffectsPool()
        {
            for (int i = 0; i < MaxEffectsCount; ++i)
            {
                // Each copy comes from the same generic prefab. Its look is chosen later by
                // AddEffect through the tk2d sprite name, so one prefab serves every pooled type.
                GameObject effect = Instantiate(Resources.Load("Effects/Effect")) as GameObject;
                effect.transform.parent = Main.EffectsPool.transform;
            }
        }

        /// <summary>
        /// Ends an effect's life. It always drops the object from Main.Effects. Pooled types are
        /// moved back under Main.EffectsPool and deactivated, which makes them available to
        /// AddEffect again; special types are destroyed.
        /// </summary>
        public void RemoveEffect()
        {
            Main.Effects.Remove(gameObject);
            if (!IsSpecialEffect(_effectType))
            {
                // Reparenting back under the pool is what returns the object to the free list,
                // since AddEffect takes pool children.
                gameObject.transform.parent = Main.EffectsPool.transform;
                gameObject.SetActive(false);
            }
            else
            {
                // Special effects were instantiated fresh in AddEffect, so they are destroyed
                // rather than kept.
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Creates one effect of the given type. For pooled types: position sets x/y only (z is
        /// forced to 0), size becomes both sprites' local scale, zFront and zBack set each sprite's
        /// local depth, customMoveSpeed is the velocity for most presets, and life scales how much
        /// of the drawn lifetime remains at the start. For special types, position, size,
        /// customMoveSpeed, the z values and life are not used.
        /// </summary>
        public static void AddEffect(Vector3 position, Vector3 size, TypeOfEffect effectType, bool frozen, Vector2 customMoveSpeed, float zFront, float zBack, float life = 1f)
        {
            // Empty means "hide this sprite". Each preset fills at most one of the two, so the
            // other child is switched off.
            string spriteFront      = string.Empty;
            string spriteBack       = string.Empty;

            // Defaults that stay in place when no preset matches: no motion, no spin, and a
            // lifetime of 0.
            Vector2 velocity        = new Vector2();
            float gravityScale      = 0f;
            float rotationSpeed     = 0f;
            float life_min          = 0f;
            float life_max          = 0f;

            bool randomizedRotation   = false;
            bool right_angle_rotation = false;

            if (!IsSpecialEffect(effectType))
            {
                // If every pooled instance is in use, nothing is created and the request is
                // silently dropped, so callers get no effect and no error.
                if (Main.EffectsPool.transform.childCount > 0)
                {
                    // Taking child 0 and reparenting it moves it out of the pool, so the same
                    // instance cannot be handed out twice.
                    GameObject effect = Main.EffectsPool.transform.GetChild(0).gameObject;
                    effect.transform.parent   = Main.EffectsParent.transform;
                    // Depth is not taken from the position argument. It comes from the children's
                    // local z values, zFront and zBack.
                    effect.transform.position = new Vector3(position.x, position.y, 0); // !!! Z <- 0
                    // Clears the rotation left over from the previous use, because the random
                    // rotations below are relative and Update keeps spinning the object.
                    effect.transform.rotation = Quaternion.Euler(0,0,0);

                    // Each case picks one sprite slot and the motion and lifetime values. life_min
                    // and life_max bound the random lifetime in seconds; equal values give a fixed
                    // lifetime. randomizedRotation gives a random whole-degree start angle.
                    // right_angle_rotation gives one of four quarter turns.
                    switch (effectType)
                    {
                        // Commons
                        // Breaking walls
                        case TypeOfEffect.Break_wall_1:
                            // Wall-break pieces drift at the caller's speed without gravity or
                            // spin, and last 1.75–2.25 s, the longest of the common presets.
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 000f;
                            life_min = 1.75f;
                            life_max = 2.25f;
                            randomizedRotation = false;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Break_wall_2:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 000f;
                            life_min = 1.75f;
                            life_max = 2.25f;
                            randomizedRotation = false;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Break_wall_3:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 000f;
                            life_min = 1.75f;
                            life_max = 2.25f;
                            randomizedRotation = false;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Break_wall_4:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 000f;
                            life_min = 1.75f;
                            life_max = 2.25f;
                            randomizedRotation = false;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Break_wall_5:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 000f;
                            life_min = 1.75f;
                            life_max = 2.25f;
                            randomizedRotation = false;
                            right_angle_rotation = false;
                            break;
                        // Teleport
                        case TypeOfEffect.Effect_teleport:
                            // Teleport effects last a fixed 0.5 s and keep the rotation reset
                            // above, because neither rotation flag is set.
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 000f;
                            life_min = 0.5f;
                            life_max = 0.5f;
                            randomizedRotation = false;
                            right_angle_rotation = false;
                            break;
                        // Boss additional effect skeleton twin mage
                        case TypeOfEffect.Effect_Boss_skeleton_twin_mage_teleport:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 000f;
                            life_min = 0.5f;
                            life_max = 0.5f;
                            randomizedRotation = false;
                            right_angle_rotation = false;
                            break;
                        // Explodes
                        case TypeOfEffect.Explode_fireball:
                            // Explosions use right_angle_rotation so their sprite appears in one
                            // of four orientations, and last a fixed 0.35–0.5 s without spin.
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 000f;
                            life_min = 0.35f;
                            life_max = 0.35f;
                            randomizedRotation = false;
                            right_angle_rotation = true;
                            break;
                        case TypeOfEffect.Explode_frostblast:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 000f;
                            life_min = 0.5f;
                            life_max = 0.5f;
                            randomizedRotation = false;
                            right_angle_rotation = true;
                            break;
                        case TypeOfEffect.Explode_frostbolt:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 000f;
                            life_min = 0.35f;
                            life_max = 0.35f;
                            randomizedRotation = false;
                            right_angle_rotation = true;
                            break;
                        case TypeOfEffect.Explode_pyroblast:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 000f;
                            life_min = 0.5f;
                            life_max = 0.5f;
                            randomizedRotation = false;
                            right_angle_rotation = true;
                            break;
                        case TypeOfEffect.Explode_shock:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 000f;
                            life_min = 0.35f;
                            life_max = 0.35f;
                            randomizedRotation = false;
                            right_angle_rotation = true;
                            break;
                        // Particles
                        // Walk
                        case TypeOfEffect.Part_blink:
                            // Spinning particle presets use 500–750 degrees per second with a
                            // random start angle. The sign is randomized later, so half spin
                            // clockwise.
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            life_min = 0.9f;
                            life_max = 1.1f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        // Gain
                        case TypeOfEffect.Part_bottle:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 000f;
                            life_min = 1.2f;
                            life_max = 1.2f;
                            randomizedRotation = false;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_giant_coin:
                            // Drawn in the front slot, so it uses zFront instead of zBack for
                            // depth.
                            spriteFront = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 000f;
                            life_min = 1.2f;
                            life_max = 1.2f;
                            randomizedRotation = false;
                            right_angle_rotation = false;
                            break;
                        // Attack
                        case TypeOfEffect.Part_fire:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_flame:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_freeze:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_coin:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            life_min = 0.5f;
                            life_max = 1.0f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_gold:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 000f;
                            life_min = 0.5f;
                            life_max = 1.0f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_ice:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 750f;
                            life_min = 0.5f;
                            life_max = 0.85f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_inferno:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 750f;
                            life_min = 0.5f;
                            life_max = 0.85f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_lightning:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_magic:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            life_min = 0.5f;
                            life_max = 1.0f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_mana:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            life_min = 0.5f;
                            life_max = 1.0f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_shock:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            life_min = 0.5f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_rib:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            // Debris presets use gravity 0.5, so they arc downward from the
                            // caller's launch speed while spinning.
                            gravityScale = 0.5f;
                            rotationSpeed = 1500f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_bone:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 400f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_skull:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 250f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;

                        case TypeOfEffect.Part_throwing_axe_death:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 750f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_throwing_axe_frozen:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 750f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;

                        case TypeOfEffect.Part_snow:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_storm:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 000f;
                            // The shortest common lifetime, 0.15–0.2 s, with no spin but a random
                            // start angle.
                            life_min = 0.15f;
                            life_max = 0.2f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_teleport:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            life_min = 0.9f;
                            life_max = 1.1f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        // Walls
                        case TypeOfEffect.Part_wall_shard:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 500f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_wall_stone:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 500f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        // Places
                        case TypeOfEffect.Wrong_zone:
                            // Uses the front slot with a fixed 0.75 s life and no rotation.
                            spriteFront = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 000f;
                            life_min = 0.75f;
                            life_max = 0.75f;
                            randomizedRotation = false;
                            right_angle_rotation = false;
                            break;

                        // Hero
                        case TypeOfEffect.Part_cinematic_logo:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 500f;
                            life_min = 0.5f;
                            life_max = 1.25f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Explode_cinematic_logo:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 000f;
                            life_min = 0.6f;
                            life_max = 0.6f;
                            randomizedRotation = false;
                            right_angle_rotation = true;
                            break;
                        case TypeOfEffect.Part_casting_small:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_casting_medium:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;

                        // Monsters
                        // Frozen effects
                        case TypeOfEffect.Part_unfreeze:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 400f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_frozen_skull:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 250f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_frozen_bone_1:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 350f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_frozen_bone_2:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 350f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_frozen_bone_3:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 350f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;

                        // Undead
                        case TypeOfEffect.Part_stone:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 500f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_rock:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 750f;
                            life_min = 0.5f;
                            life_max = 0.85f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;

                        case TypeOfEffect.Part_slime:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 350f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_ooze:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 350f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_slime_frozen:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 350f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_ooze_frozen:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0.5f;
                            rotationSpeed = 350f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;

                        // Living
                        case TypeOfEffect.Part_acidcloud_small:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 250f;
                            life_min = 0.5f;
                            life_max = 0.85f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_acidcloud_big:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 250f;
                            life_min = 0.5f;
                            life_max = 0.85f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_acid_death_small:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0.25f;
                            rotationSpeed = 350f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_acid_death_big:
                            spriteBack = effectType.ToString();
                            // Ignores customMoveSpeed and stays in place, with only a slow 30
                            // degrees per second spin.
                            velocity = new Vector2(0f, 0f);
                            gravityScale = 00f;
                            rotationSpeed = 30f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        // Special
                        case TypeOfEffect.Summon_red_small:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Summon_red_medium:
                            spriteBack = effectType.ToString();
                            velocity = customMoveSpeed;
                            gravityScale = 0f;
                            rotationSpeed = 500f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = true;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Raise_dead_red_medium:
                            spriteFront = effectType.ToString();
                            // Also ignores the caller's speed; it stays still in the front slot.
                            velocity = Vector2.zero;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            life_min = 0.45f;
                            life_max = 0.55f;
                            randomizedRotation = false;
                            right_angle_rotation = false;
                            break;
                        // Bosses
                        // Skeleton Leviathan
                        case TypeOfEffect.Part_boss_skull_back:
                            // Front-slot boss backdrop: static for a fixed 3 s.
                            spriteFront = effectType.ToString();
                            velocity = Vector2.zero;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            life_min = 3f;
                            life_max = 3f;
                            randomizedRotation   = false;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_boss_skull_left:
                            spriteBack = effectType.ToString();
                            // The left and right parts use fixed, mirrored velocities of 0.1 units
                            // per second outward plus a slight rise, with a slow 4 degrees per
                            // second spin of random direction, over 4.5 s.
                            velocity = new Vector2(-0.1f, 0.01f);
                            gravityScale = 0f;
                            rotationSpeed = 4f;
                            life_min = 4.5f;
                            life_max = 4.5f;
                            randomizedRotation = false;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_boss_skull_right:
                            spriteBack = effectType.ToString();
                            velocity = new Vector2(0.1f, 0.01f);
                            gravityScale = 0f;
                            rotationSpeed = 4f;
                            life_min = 4.5f;
                            life_max = 4.5f;
                            randomizedRotation = false;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_boss_skull_down:
                            spriteBack = effectType.ToString();
                            // Sinks straight down at 0.1 units per second, without spin.
                            velocity = new Vector2(0f, -0.1f);
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            life_min = 4.5f;
                            life_max = 4.5f;
                            randomizedRotation = false;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Explode_boss_skull:
                            spriteFront = effectType.ToString();
                            velocity = Vector2.zero;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            life_min = 1.5f;
                            life_max = 1.5f;
                            randomizedRotation = false;
                            right_angle_rotation = false;
                            break;
                        // Skeleton Twin Warrior
                        case TypeOfEffect.Part_boss_skeleton_twin_warrior_back:
                            spriteFront = effectType.ToString();
                            velocity = Vector2.zero;
                            gravityScale = 0f;
                            rotationSpeed = 0f;
                            life_min = 3f;
                            life_max = 3f;
                            randomizedRotation = false;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_boss_skeleton_twin_warrior_left:
                            spriteBack = effectType.ToString();
                            velocity = new Vector2(-0.1f, 0.01f);
                            gravityScale = 0f;
                            rotationSpeed = 4f;
                            life_min = 4.5f;
                            life_max = 4.5f;
                            randomizedRotation = false;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_boss_skeleton_twin_warrior_right:
                            spriteBack = effectType.ToString();
                            velocity = new Vector2(0.1f, 0.01f);
                            gravityScale = 0f;
                            rotationSpeed = 4f;
                            life_min = 4.5f;
                            life_max = 4.5f;
                            randomizedRotation = false;
                            right_angle_rotation = false;
                            break;
                        case TypeOfEffect.Part_boss_skeleton_twin_warrior_head:
                            spriteBack = effectType.ToString();
                            // Launched upward at 1.5 with gravity 0.5. With gravity -9.81 it
                            // decelerates at about 4.9 per second squared and peaks after roughly
                            // 0.31 s of its 1 s life. The negative spin sign has no effect because
                            // the sign is randomized later.
                            velocity = new Vector2(0f, 1.5f);
                            gravityScale = 0.5f;
                            rotationSpeed = -40f;
                            life_min = 1f;
                            life_max = 1f;
                            randomizedRotation = false;
                            right_angle_rotation = false;
                            break;
                        // Skeleton Twin Mage
                        case TypeOfEffect.Part_boss_skeleton_twin_mage_death:
                            spriteBack = effectType.ToString();
                            // Thrown up and right. With gravity -9.81 at scale 0.5, the upward
                            // speed of 3.5 is spent after about 0.71 s, then it falls for the rest
                            // of its 3 s life.
                            velocity = new Vector2(0.5f, 3.5f);
                            gravityScale = 0.5f;
                            rotationSpeed = -30f;
                            life_min = 3f;
                            life_max = 3f;
                            randomizedRotation = false;
                            right_angle_rotation = false;
                            break;
                        default:
                            // For a type without a preset, both sprite names stay empty and the
                            // lifetime stays 0. The instance is activated with both sprites hidden
                            // and removed on its first Update.
                            DebugLogger.LogError("No presets found for effect \"" + effectType.ToString() + "\"");
                            break;
                    }
                    // Sprite names in the tk2d collection are the lowercased enum names. An empty
                    // name stays empty.
                    spriteFront          = spriteFront.ToLower();
                    spriteBack           = spriteBack.ToLower();
                    Effect effectScript  = effect.GetComponent<Effect>();

                    // The prefab must contain children named "Sprite_Front" and "Sprite_Back".
                    // Both are set to shown or hidden on every call, so a reused instance never
                    // keeps the previous type's sprite.
                    Transform sprite     = effect.transform.FindChild("Sprite_Front");
                    if (spriteFront != string.Empty)
                    {
                        sprite.GetComponent<tk2dSprite>().SetSprite(spriteFront);
                        // Odd correction
                        float xCorrect = 0f;
                        float yCorrect = 0f;
                        tk2dSpriteDefinition spriteDef = sprite.GetComponent<tk2dSprite>().CurrentSprite;
                        // regionW and regionH are the sprite's pixel size in the atlas. A width of
                        // 5 gets the x shift, while widths of 1, 2 or 4 do not; height is checked
                        // the same way for y. Because localPosition is rewritten every time, a
                        // shift from an earlier use never carries over.
                        if (spriteDef.regionW > 2 && spriteDef.regionW % 2 == 1)
                        {
                            xCorrect = ShiftForOddSprites;
                        }
                        if (spriteDef.regionH > 2 && spriteDef.regionH % 2 == 1)
                        {
                            yCorrect = ShiftForOddSprites;
                        }
                        // The child's local z, taken from the caller, sets its depth relative to
                        // the parent at z 0.
                        sprite.localPosition = new Vector3(xCorrect, yCorrect, zFront);
                        // The same size goes to both children. There is no per-slot size.
                        sprite.localScale = size;
                        sprite.gameObject.SetActive(true);
                    }
                    else
                    {
                        sprite.gameObject.SetActive(false);
                    }

                    // The back slot repeats the front-slot logic with zBack.
                    sprite               = effect.transform.FindChild("Sprite_Back");
                    if (spriteBack != string.Empty)
                    {
                        sprite.GetComponent<tk2dSprite>().SetSprite(spriteBack);
                        // Odd correction
                        float xCorrect = 0f;
                        float yCorrect = 0f;
                        tk2dSpriteDefinition spriteDef = sprite.GetComponent<tk2dSprite>().CurrentSprite;
                        if (spriteDef.regionW > 2 && spriteDef.regionW % 2 == 1)
                        {
                            xCorrect = ShiftForOddSprites;
                        }
                        if (spriteDef.regionH > 2 && spriteDef.regionH % 2 == 1)
                        {
                            yCorrect = ShiftForOddSprites;
                        }
                        sprite.localPosition = new Vector3(xCorrect, yCorrect, zBack);
                        sprite.localScale = size;
                        sprite.gameObject.SetActive(true);
                    }
                    else
                    {
                        sprite.gameObject.SetActive(false);
                    }

                    // Values go straight into the pooled instance's fields. Awake already ran on
                    // an earlier activation, so only these fields change between uses.
                    effectScript._velocity     = velocity;

                    effectScript.Frozen        = frozen;

                    effectScript.GravityScale  = gravityScale;
                    // The integer Random.Range(0, 2) returns 0 or 1, which becomes -0.5 or 0.5,
                    // then -1 or +1. A preset of 500 becomes either 500 or -500 degrees per
                    // second.
                    effectScript.RotationSpeed = rotationSpeed * (UnityEngine.Random.Range(0, 2) - 0.5f) * 2f;

                    // The float Range includes both ends, so equal bounds give exactly that value.
                    effectScript._maxLife      = UnityEngine.Random.Range(life_min, life_max);
                    // The life argument scales only the starting countdown, so alpha starts at
                    // that ratio. For a drawn lifetime of 2.0 s and life 0.5, the effect runs 1.0
                    // s and starts half transparent.
                    effectScript._life         = effectScript._maxLife * life;

                    effectScript._effectType   = effectType;

                    if (randomizedRotation)
                    {
                        // The integer Range gives whole degrees 0–359, applied on top of the
                        // rotation reset above.
                        effect.transform.Rotate(0f, 0f, UnityEngine.Random.Range(0, 360));
                    }
                    if (right_angle_rotation)
                    {
                        // Picks 0–3 and multiplies by 90, so the effect faces 0, 90, 180 or 270
                        // degrees.
                        effect.transform.Rotate(0f, 0f, UnityEngine.Random.Range(0, 4) * 90f);
                    }

                    // !!! Активация объекта только после задания всех параметров !!!
                    effect.SetActive(true);

                    // Main.Effects lists the effects in use. RemoveEffect takes the object out
                    // again when its life ends.
                    Main.Effects.Add(effect);
                }
                else
                {
                }
            }
            else
            {
                // Loads the prefab by the unchanged enum name, for example
                // "Effects/Special_Effects/Effect_Thunderstorm". A new object is instantiated on
                // every call, so the pool size does not limit special effects. The position
                // argument is not applied; the instance keeps the prefab's own position.
                GameObject effect = Instantiate(Resources.Load("Effects/Special_Effects/Effect_" + effectType)) as GameObject;
                effect.transform.parent = Main.EffectsParent.transform;
                // Start, and with it the first ChangeColor, runs only before the next Update, so
                // every field set in this method is in place before the thunderstorm first
                // animates.
                effect.GetComponent<Effect>()._effectType = effectType;
                Main.Effects.Add(effect);

                Effect effectScript  = effect.GetComponent<Effect>();

                // Every type IsSpecialEffect accepts needs a case here. Otherwise the lifetime
                // stays 0 and the new object is destroyed on its first Update.
                switch (effectType)
                {
                    case TypeOfEffect.Thunderstorm:
                        velocity     = Vector2.zero;
                        gravityScale = 0f;
                        rotationSpeed= 0f;
                        life_min     = ThunderstormLife;
                        life_max     = ThunderstormLife;
                        randomizedRotation = false;
                        right_angle_rotation = false;
                        break;
                }

                effectScript._velocity     = velocity;
                
                effectScript.Frozen        = frozen;

                effectScript.GravityScale  = gravityScale;
                effectScript.RotationSpeed = rotationSpeed * (UnityEngine.Random.Range(0, 2) - 0.5f) * 2f;

                effectScript._maxLife      = UnityEngine.Random.Range(life_min, life_max);
                // The life argument is not applied on this path. A thunderstorm always starts with
                // its full 0.25 s.
                effectScript._life         = effectScript._maxLife;

                effectScript._effectType   = effectType;

                if (randomizedRotation)
                {
                    effect.transform.Rotate(0f, 0f, UnityEngine.Random.Range(0, 360));
                }
                if (right_angle_rotation)
                {
                    effect.transform.Rotate(0f, 0f, UnityEngine.Random.Range(0, 4) * 90f);
                }
            }
        }

        /// <summary>
        /// Splits types between pooled sprite effects and instantiated prefab effects. AddEffect,
        /// ChangeColor and RemoveEffect all branch on it. Making another type special also needs
        /// its own prefab, an AddEffect case and a ChangeColor case.
        /// </summary>
        private static bool IsSpecialEffect(TypeOfEffect effectType)
        {
            switch (effectType)
            {
                case TypeOfEffect.Thunderstorm:
                    return true;
                default:
                    return false;
            }
        }
    }
}
