using UnityEngine;

namespace Assets.Scripts
{
	/// <summary>
	/// Every field and method is static, so player state lasts for the whole process and Reset is
	/// what sets it back to upgraded starting values.
	/// </summary>
	public class Player : MonoBehaviour
	{
		// initial Balance
		public const float MaxHealthStandard = 100.0f; // must be a constant number
		public const float MaxManaStandard = 100.0f;
		public const float ArmorStandard = 0.0f; 
		public const float HealthRegenStandard = 0.0f; //health per second
		/// <summary>
		/// 450 mana per second at the standard maximum of 100, so an empty bar refills in about
		/// 0.22 s; upgrades never change this rate.
		/// </summary>
		public const float ManaRegenStandart = MaxManaStandard * 4.5f; //mana per second
		public const int StartGold = 0; // default gold amount
		/// <summary>
		/// Used as an index into Main.TapLastPositions (entries 0 and 3), so that buffer must hold
		/// at least this many positions.
		/// </summary>
		public const int SpellLastPositionSteps = 4;	//Clicking twice is bad; last positions to count aiming
		public const float CatchedSpellMoveSpeed = 2000f; //speed of moving to the finger after stop clicking
		//effect when wall takes damage
		public const int BreakWallEffectsCount = 5;
		public const float BreakWallEffectMinSpeed = 1f;
		public const float BreakWallEffectMaxSpeed = 2.5f;

		/// <summary>
		/// Compared with the distance between the newest and the oldest of those
		/// SpellLastPositionSteps positions; a shorter move cancels the held spell instead of
		/// throwing it.
		/// </summary>
		private const float ThrowSpellRadius = 0.06f; //min distance from start position to finish one to cast a spell
		/// <summary>
		/// At 1 the speed is capped at distance / deltaTime, the speed that covers the whole gap to
		/// the finger in one step, so the spell never overshoots.
		/// </summary>
		private const float CatchedSpellMaxSpeedCoef = 1f; //if the spell is twice further from the click position than one second, then speed is restricted by the middle value

		/// <summary>
		/// Shortened by the Pyroblast_cast_time upgrade in UltimateCastingTimeAfterUpgrade.
		/// </summary>
		public const float UltimateCastingTime = 0.375f; //how much time player can hold finger tapped, after it the Fireball spell is being casted in fact

		public static float MaxHealth;
		public static float MaxMana;
		public static float Mana;
		public static float Health;
		public static float Armor;
		public static float HealthRegen;
		public static float ManaRegen;

		public static long Gold;

		public static Vector2 StartCastingTapPosition;
		public static bool SpellIsBeingCasted;
		public static GameObject CatchedSpell;
		
		//When not 0 then we have started casting ultimate - if this timer will go to 0 then the ultimate is being casted
		public static float UltimateCastingTimeLeft;
		public static bool UltimateIsBeingCasted;
		
		//reset all
		public static void Reset()
		{
			//Max Health must be before Health
			MaxHealth = MaximumHealthAfterUpgrade();
			Health = MaxHealth;

			//Max Mana must be before Mana
			MaxMana = MaximumManaAfterUpgrade();
			Mana = MaxMana;

			Armor = ArmorAfterUpgrade();
			// Exact zero means the Armor upgrade added nothing to ArmorStandard, and only then is
			// the Armor panel hidden.
			if (Armor == 0)
			{
                Main.GuiGame.transform.FindChild("Armor").gameObject.SetActive(false);
            }


			Gold = StartGold;

			HealthRegen = HealthRegenAfterUpgrade();
			ManaRegen = ManaRegenStandart;

			UltimateCastingTimeLeft = UltimateCastingTimeAfterUpgrade();

			StartCastingTapPosition = new Vector2();
			SpellIsBeingCasted = false;
			UltimateSpells.ResetCooldowns();

			//update status bars
			TextRefreshHealth();
			TextRefreshArmor();
			TextRefreshGold();
		}
		
		//health and mana regeneration with time
		public static void Regen()
		{
			UltimateSpells.CooldownsUpdate(); //update ult cooldowns

			//Mana regen after current spell cast ability added
			if (Mana < MaxMana && ManaRegen > 0)
			{
				ChangeMana( ManaRegen * Time.deltaTime );
			}
			
			if (Health < MaxHealth)
			{
				//Health regen after upgrade system added
				if (Main.CurrentLevel != 0 || (Main.CurrentLevel == 0 && Health > 15.0f) ) //to prevent unpredicted death in first level
				{
					//normal regen
					if (HealthRegen > 0f)
					{
						ChangeHealth( HealthRegen * Time.deltaTime );
					}
				}
				else
				{ //try to heal to avoid death
					float healRaw = HealthRegen;
					
					//minimal heal for preventing death
					if (healRaw < 10f)
					{
						healRaw = 10f;
					}
					
					ChangeHealth( healRaw * Time.deltaTime );
				}
			}
		}
		
		//refreshing the displayed values of Health, Armor, Gold on the GUI
		public static void TextRefreshHealth()
		{
			//formatting texts
			int hlthCeiled = Mathf.CeilToInt(Health);
			// Health is rounded up and MaxHealth truncated, so 0.3 health shows as 1 and 99.2 as
			// 100; only a true 0 shows 0.
			string slashedText = hlthCeiled.ToString() + "/" + ((int) MaxHealth).ToString() + "";
			string zeroText = string.Empty; //to avoid date like 9/100
			// Pads to three digit slots: 42 becomes " 42/100" with "0" in Zeros, and 7 becomes "
			// 7/100" with "00".
			if (hlthCeiled < 100)
			{
				slashedText = " " + slashedText;
				zeroText += "0";

				if (hlthCeiled < 10)
				{
					slashedText = " " + slashedText;
					zeroText += "0";
				}
			}

			//setting new values
            Main.GuiGame.transform.FindChild("Health").FindChild("Text").GetComponent<TextMesh>().text = slashedText;
            Main.GuiGame.transform.FindChild("Health").FindChild("Zeros").GetComponent<TextMesh>().text = zeroText;
		}
		
		public static void TextRefreshArmor()
		{
			//formatting texts
			string armorCeiled = Mathf.CeilToInt(Armor).ToString();
			
			//setting new values
            Main.GuiGame.transform.FindChild("Armor").FindChild("Text").GetComponent<TextMesh>().text = armorCeiled;
		}
		
		
		public static void TextRefreshGold()
		{
			//formatting texts
			string goldCeiled = Localization.GetSeparatedNumberLong(Gold);
			
			//setting new values
            Main.GuiGame.transform.FindChild("Gold").FindChild("Text").GetComponent<TextMesh>().text = goldCeiled;
		}
		
		/// <summary>
		/// Adds to this run's Gold and also forwards the same amount to Main.ChangeGold.
		/// </summary>
		public static void ChangeGameGold(int goldAmount)
		{
			Gold += goldAmount;
			Main.ChangeGold(goldAmount, true);
			TextRefreshGold();
		}
		
		
		//Damage armor and health when a monster or an influence damaged the fort
		public static bool DamageArmorAndHealth(float damage)
		{
			// Armor absorbs first, and only the part that drives it below zero reaches health.
			// Example: armor 5 and damage 8 leave armor 0 and take 3 health.
			float damageLeft = ChangeArmor( -damage);
			ChangeHealth(-damageLeft);
			
			//Return if the last damage lead to a new armor level
			if (damageLeft > 0.0f)
			{ //True - Armor destroyed, show red damage borders
				return true;
			}
			else
			{ //False - Armor survived, show blue damage borders
				return false;
			}
		}
		
		//Global health changing function, use anywhere
		public static void ChangeHealth(float healthAmount)
		{
			Health += healthAmount;

			//check on limits not to exceed the max health and show zero if the game over
			if (Health > MaxHealth)
			{
				Health = MaxHealth;
			}
			else if (Health < 0.0f)
			{
				Health = 0.0f;
			}
			
			//repaint text
			TextRefreshHealth();

			//scale and move wall sprite
			Main.SetFortSprite(Health / MaxHealth);
		}
		
		/// <summary>
		/// Returns how far the new value fell below zero and floors Armor at 0. There is no upper
		/// cap, and a positive change always returns 0.
		/// </summary>
		public static float ChangeArmor(float armorAmount)
		{
			float damageLeft = 0.0f; //how much damage breaks throgh a wall
			
			//changing the real Armor value
			Armor += armorAmount;
			if (Armor < 0.0f)
			{
				damageLeft = -Armor;
				Armor = 0.0f;
			}
			
			//refreshing the text
			TextRefreshArmor();

			return damageLeft;
		}
		
		/// <summary>
		/// Only the top is clamped; the subtracting calls here first check Mana &gt;= MaxMana, so
		/// they never leave it negative.
		/// </summary>
		public static void ChangeMana(float manaAmount)
		{
			Mana += manaAmount;

			//No overmana is avaliable
			if (Mana > MaxMana)
			{
				Mana = MaxMana;
			}
		}
		
		/// <summary>
		/// The upgrade effect is a fraction of the base time: an effect of 0.2 gives 0.375 * 0.8 =
		/// 0.3 s. A result of 0 or less means CastingSpell never counts down to a Pyroblast.
		/// </summary>
		private static float UltimateCastingTimeAfterUpgrade()
		{
			//the bigger this effect is the less cast time player needs (universal formula)
			return UltimateCastingTime * (1.0f - (float) Upgrades.UpgradeEffect(Upgrades.UpgradeType.Pyroblast_cast_time, Save.UpgradeProgress[(int) Upgrades.UpgradeType.Pyroblast_cast_time]));
		}

		// this function is called by the spell when the spell falls down
		public static void DamageWall(float damage, float positionX)
		{
			//damage armor in game mode or play effects in tutorial mode
			if (Main.GameState == Main.GameStates.Game)
			{
				bool damageHealth = false;
				damageHealth = DamageArmorAndHealth(damage);

                if (!Main.ObjectiveDamageReceived)
                {
                    Main.ObjectiveDamageReceived = true;
                    Main.CheckForObjectivesCompletedOrFailed(Balance.Objective.Dont_receive_damage);
                }

				// ChangeHealth has already clamped to 0, so in level 0 this leaves the player at 1
				// health instead of calling Kill.
				if (Health <= 0) //just lost
				{
					if (Main.CurrentLevel != 0) //not first level
					{
						Player.Kill();
					}
					else
					{ //first level - keep alive
						Player.ChangeHealth(1.0f);
					}
				}

				Vector3 effectPosition = Camera.main.ScreenToWorldPoint(new Vector3(0f, Screen.height * 0.41f, 0) ); //exactly above panel
				effectPosition = new Vector3(positionX, effectPosition.y, 0); //but horizontally where the spell hit

				//show damage borders, text effect and play a sound
				if (damageHealth)
				{ //health taken
					// Shows the whole incoming damage, including any part armor absorbed,
					// truncated: 7.9 shows as -7.
					TextEffect.AddTextEffect(effectPosition, TextEffect.TypeOfEffect.WallDamagedHealth, "-" + ((int) damage).ToString(), new Vector2(), -120f, -115f, 1f);
					
					Main.ShowDamageBorders(Main.ColorDamageBordersBlood);
					Sound.PlaySound(Sound.SoundType.Wall_damaged_health);
				}
				else
				{ //armor only taken
					TextEffect.AddTextEffect(effectPosition, TextEffect.TypeOfEffect.WallDamagedArmor, "-" + ((int) damage).ToString(), new Vector2(), -120f, -115f, 1f);
					
					Main.ShowDamageBorders(Main.ColorDamageBordersBlock);
					Sound.PlaySound(Sound.SoundType.Wall_damaged_armor);
				}

				DamageWallEffects(positionX);
			}
			else
			{ //tutorial mode - only wall and particle effects
				DamageWallEffects(positionX);
			}
		}

		private static void DamageWallEffects(float positionX)
		{
			//when damaged - create a stable effect and shard effects
			Effect.TypeOfEffect typeOfSpellEffect = Effect.TypeOfEffect.Break_wall_1;
			// The integer overload excludes the maximum, giving 0..4 to match the five cases.
			// Changing BreakWallEffectsCount also changes the shard count below, but not these
			// cases.
			switch (Random.Range(0, Player.BreakWallEffectsCount))
			{
			case 0:
				typeOfSpellEffect = Effect.TypeOfEffect.Break_wall_1;
				break;
			case 1:
				typeOfSpellEffect = Effect.TypeOfEffect.Break_wall_2;
				break;
			case 2:
				typeOfSpellEffect = Effect.TypeOfEffect.Break_wall_3;
				break;
			case 3:
				typeOfSpellEffect = Effect.TypeOfEffect.Break_wall_4;
				break;
			case 4:
				typeOfSpellEffect = Effect.TypeOfEffect.Break_wall_5;
				break;
			}
			
			//base wall effect
			Vector3 effectPosition = Camera.main.ScreenToWorldPoint(new Vector3(0f, Screen.height * 0.41f, 0) ); //exactly above panel
			effectPosition = new Vector3(positionX, effectPosition.y, 0); //but horizontally where the spell hit
			Effect.AddEffect(effectPosition, Vector3.one, typeOfSpellEffect, false, new Vector2(), -55f, -55f, 1f);
			
			//shard effects
			for (int shardIndex = 0; shardIndex < Player.BreakWallEffectsCount; shardIndex++)
			{
				switch (Random.Range(0, 2))
				{ //not build now but created stones ready
				case 0:
					typeOfSpellEffect = Effect.TypeOfEffect.Part_wall_shard;
					break;
				case 1:
					typeOfSpellEffect = Effect.TypeOfEffect.Part_wall_stone;
					break;
				}
				
				// Speed 1 to 2.5 in a random direction over the full circle, so shards scatter
				// both up and down.
				float speed = Random.Range(Player.BreakWallEffectMinSpeed, Player.BreakWallEffectMaxSpeed);
				float angle = Random.Range(0f, 2f * Mathf.PI);
				Vector2 effectSpeed = new Vector2(speed * Mathf.Cos(angle), speed * Mathf.Sin(angle) );
				
				Effect.AddEffect(effectPosition, Vector3.one, typeOfSpellEffect, false, effectSpeed, -90f, -90f, 1f);
			}
		}
		
		//function called to start holding the button to cast a spell in the set point of the screen
		//this is not a card effect though, it's just beginning of casting
		public static void StartCastingSpell(Spell.TypesOfSpell typeOfSpell, bool ultimate)
		{ //"ultimate" if start casting Fireball instantly
			
			//Start holding the tap only when there wasn't any tap before or spell is fireball (fireball is instead of damaged or finished spell)
			if ((typeOfSpell != Spell.TypesOfSpell.Pyroblast && !Player.SpellIsBeingCasted) || (typeOfSpell == Spell.TypesOfSpell.Pyroblast && true) )
			{
				// Reached for Pyroblast even while another spell is held, and for any other type
				// only when nothing is held; the new object then replaces CatchedSpell.
				Player.StartCastingTapPosition = Camera.main.ScreenToWorldPoint(Main.MainTapPosition() );
				Player.SpellIsBeingCasted = true;
				
				//Create New Spell Object
				GameObject obj = Instantiate(Resources.Load("Spells/Spell_" + typeOfSpell)) as GameObject;
				Vector3 newPos = new Vector3(Player.StartCastingTapPosition.x, Player.StartCastingTapPosition.y, -100f); //drawing is above monsters, stones, mana, buffs
				obj.transform.position = newPos;
				Main.Spells.Add(obj);
				
				//rememeber the last catched spell
				Player.CatchedSpell = obj;
				
				//start spell cast start sound
				Player.PlaySound(Player.CatchedSpell.GetComponent<Spell>().CastStartSound);
				Player.CatchedSpell.GetComponent<AudioSource>().enabled = true;
				Player.CatchedSpell.GetComponent<AudioSource>().volume = Save.SoundVolume;
				
				//if not immediate cast then ultimate cooldown appears; elsewise the cast will occur next fixed frame
				if (!ultimate)
				{
					// If the player keeps holding until this countdown ends, CastingSpell turns
					// the held spell into a Pyroblast.
					Player.UltimateCastingTimeLeft = UltimateCastingTimeAfterUpgrade();
				}
				else
				{
					Player.Mana = Player.MaxMana; //remove mana before ultimate effect
					Player.UltimateCastingTimeLeft = 0;
					Player.UltimateIsBeingCasted = true;
					
					Player.CatchedSpell.GetComponent<Spell>().CreateCastEffects();
				}
			}
		}
		
		//called in fixed update function
		public static void CastingSpell()
		{
			if (Player.SpellIsBeingCasted)
			{
				Vector2 tapPos = Camera.main.ScreenToWorldPoint(Main.MainTapPosition() );

				// Both cast paths place spells at z = -100, so the z difference is normally 0 and
				// is dropped by the Vector2 conversion.
				Vector2 speedToTap = CatchedSpellMoveSpeed * (new Vector3(tapPos.x, tapPos.y, -100f) - Player.CatchedSpell.transform.position) * Time.deltaTime;
				float distanceToTap = (tapPos - (Vector2) Player.CatchedSpell.transform.position).magnitude;

				//correction speed if the spell have been far from the saved tap position last 2 seconds
				if (speedToTap.magnitude > distanceToTap / Time.deltaTime * Player.CatchedSpellMaxSpeedCoef)
				{
					// The cap only applies when 2000 * deltaTime^2 > 1, i.e. steps longer than
					// about 0.022 s. At deltaTime 0.02 the spell covers 0.8 of the gap per step.
					// At 0.03 the raw speed of 60 gaps per second is cut to 33.3, exactly one gap
					// per step.
					speedToTap = speedToTap.normalized * distanceToTap / Time.deltaTime * Player.CatchedSpellMaxSpeedCoef;
				}

				Player.CatchedSpell.GetComponent<Rigidbody2D>().velocity = speedToTap;


				//cast a spell when player touched the wall
				if (Main.MainTapPosition().y >= 0.4f * Screen.height + 0.05f * Screen.height + 0.03f * Screen.width)
				{
					// Screen-space threshold of 45% of the height plus 3% of the width: on a 1080
					// x 1920 screen that is 864 + 32.4 = 896.4 pixels from the bottom.
					Player.Throw_Spell();
				}
				
				// SpellIsBeingCasted is checked again because Throw_Spell above may have just
				// cleared it.
				if (Player.SpellIsBeingCasted && !Player.UltimateIsBeingCasted && Player.UltimateCastingTimeLeft > 0f)
				{ //cast fireball when time is out

					//no ultimates in first level practice
					if (Main.CurrentLevel != 0 || (Main.CurrentTutorialStep != Tutorial.TutorialSteps.FireballShow && Main.CurrentTutorialStep != Tutorial.TutorialSteps.FireballPractice) )
					{
						// In level 0 the countdown is held during the two Fireball tutorial steps,
						// so no Pyroblast can start there.
						Player.UltimateCastingTimeLeft -= Time.deltaTime;
						if (Player.UltimateCastingTimeLeft <= 0f)
						{
							Player.UltimateCastingTimeLeft = 0f;
							// fromFireball = true removes the held spell before the Pyroblast
							// starts in its place.
							Player.StartCastingUltimate(Spell.TypesOfSpell.Pyroblast, true);
						}
					}
				}
			}
		}
		
		//each upgrade of a regen changes the regen values
		private static float HealthRegenAfterUpgrade()
		{
			return HealthRegenStandard + (float) Upgrades.UpgradeEffect(Upgrades.UpgradeType.Health_regeneration, Save.UpgradeProgress[(int) Upgrades.UpgradeType.Health_regeneration]);
		}

		private static float MaximumManaAfterUpgrade()
		{
			// A smaller bar refills sooner at the fixed 450 per second: an effect of 0.25 gives 75
			// mana, full in about 0.17 s instead of 0.22 s.
			return MaxManaStandard * (1.0f - (float) Upgrades.UpgradeEffect(Upgrades.UpgradeType.Fireball_cooldown, Save.UpgradeProgress[(int) Upgrades.UpgradeType.Fireball_cooldown]) );
		}

		private static float MaximumHealthAfterUpgrade()
		{
			return MaxHealthStandard + (float) Upgrades.UpgradeEffect(Upgrades.UpgradeType.Max_health, Save.UpgradeProgress[(int) Upgrades.UpgradeType.Max_health]);
		}

		private static float ArmorAfterUpgrade()
		{
			return ArmorStandard + (float) Upgrades.UpgradeEffect(Upgrades.UpgradeType.Armor, Save.UpgradeProgress[(int) Upgrades.UpgradeType.Armor]);
		}

		public static void TryCastFromSpellPanel(Spell.TypesOfSpell typeOfSpell)
		{
			// Needs an unpaused game, no held spell and a ready cooldown.
			if (!Main.GamePaused && !SpellIsBeingCasted && UltimateSpells.CanBeCasted(typeOfSpell) )
            { //cast if nothing happens and the spell is ready
                StartCastingUltimate( typeOfSpell, false);
			}
		}

		//fromFireball - replace the held fireball, Windflaw and Thunderstorm - immediate ultimate, any else - normal cast
		public static void StartCastingUltimate(Spell.TypesOfSpell typeOfSpell, bool fromFireball)
		{
			if (fromFireball)
			{ //we need to discard the previous spell which was actually a fireball
				// Must run before StartCastingSpell, which overwrites CatchedSpell with the new
				// object.
				Player.CatchedSpell.GetComponent<Spell>().RemoveFromGame();
                Player.StartCastingSpell(typeOfSpell, true);
			}
			else if (typeOfSpell == Spell.TypesOfSpell.Windflaw || typeOfSpell == Spell.TypesOfSpell.Thunderstorm) //immediate ultimate casting
			{
				CastUltimateImmediately(typeOfSpell);
			}
			else
			{ //normal one
				Player.StartCastingSpell(typeOfSpell, true);
			}
		}

		private static void CastUltimateImmediately(Spell.TypesOfSpell typeOfSpell)
		{
			//switch cooldown
			UltimateSpells.TryToCast(typeOfSpell);


            //objectives check
            if (!Main.ObjectiveUsedNotFireSpell)
            {
                Main.ObjectiveUsedNotFireSpell = true;
                Main.CheckForObjectivesCompletedOrFailed(Balance.Objective.Use_fire_spells);
            }


			if (typeOfSpell == Spell.TypesOfSpell.Windflaw)
			{
				//create the spell
				GameObject obj = Instantiate(Resources.Load("Spells/Spell_" + typeOfSpell.ToString())) as GameObject;
				Vector3 newPos = new Vector3();
				// Centered at x 0, half a unit below the top edge of the fort's collider, then
				// moved along y at WindflawSpeed.
				newPos = new Vector3(0, 
				                     Main.PlayerFort.GetComponent<BoxCollider2D>().offset.y + Main.PlayerFort.GetComponent<BoxCollider2D>().size.y/2 - 0.5f,
				                     47f);

				obj.transform.position = newPos;
				Main.Spells.Add(obj);

				obj.GetComponent<Rigidbody2D>().velocity = new Vector2(0, UltimateSpells.WindflawSpeed);

				//sound
				Player.PlaySound(obj.GetComponent<Spell>().CastStartSound);
			}
			else if (typeOfSpell == Spell.TypesOfSpell.Thunderstorm)
			{
				//dealing damage to all monsters
				int hitCount = 0;
                for (int i = 0; i < Main.Monsters.Count; i++)
				{
					Monster.StateAfterDamage monsterState = Main.Monsters[i].GetComponent<Monster>().DealDamage(Spell.DamageAfterUpgrades(UltimateSpells.ThunderstormDamage, Spell.Elements.Lightning), Spell.TypesOfSpell.Thunderstorm, false, true);

					if (monsterState == Monster.StateAfterDamage.Killed)
					{
						// Revisits the same index after a kill; this relies on the killed monster
						// leaving Main.Monsters, so that the next monster has moved into this
						// slot.
						i--;
					}

					// Other results add nothing. The cooldown refresh below is hitCount times the
					// upgrade effect, e.g. 4 hits at 0.5 give 2.
					if (monsterState == Monster.StateAfterDamage.Damaged || monsterState == Monster.StateAfterDamage.Killed)
					{
						hitCount++;
					}
				}

				//+cooldown for each monster gone or killed
				UltimateSpells.CooldownRefresh(Spell.TypesOfSpell.Thunderstorm, hitCount * (float) Upgrades.UpgradeEffect(Upgrades.UpgradeType.Thunderstorm_cooldown_on_hit, Save.UpgradeProgress[(int) Upgrades.UpgradeType.Thunderstorm_cooldown_on_hit]) );

				//effect
				Effect.AddEffect(Vector3.zero, Vector3.one, Effect.TypeOfEffect.Thunderstorm, false, Vector2.zero, 0f, 0f, 1f);

				//sound
				Sound.PlaySound(Sound.SoundType.Spell_thunderstorm_cast_start);
			}
		}
		
		public static void TryThrowSpell()
		{
			//make it possible to cast a spell only when the finger was moved at least for ThrowSpellRadius
			if ((Main.TapLastPositions[0] - Main.TapLastPositions[Player.SpellLastPositionSteps - 1]).magnitude >= Player.ThrowSpellRadius)
			{
                // Moving less than ThrowSpellRadius over the last SpellLastPositionSteps positions
                // counts as a tap, not a throw.
                Player.Throw_Spell();
			}
			else
			{ //else cancel holding the spell
                Player.CancelSpell();
			}
		}
		
		public static void Throw_Spell()
		{
			//check if the spell is enough and can be casted
			Spell.TypesOfSpell typeOfSpell = Player.CatchedSpell.GetComponent<Spell>().TypeOfSpell;
			bool castIt = false;
			// Non-fire spells are thrown without a mana check. Fireball and Pyroblast need a full
			// bar and are cancelled otherwise.
			if (typeOfSpell != Spell.TypesOfSpell.Fireball && typeOfSpell != Spell.TypesOfSpell.Pyroblast)
			{ //ultimate abilities can be casted only when the cooldown is 0
				UltimateSpells.TryToCast(typeOfSpell);

				castIt = true;

                //objectives check
                if (!Main.ObjectiveUsedNotFireSpell)
                {
                    Main.ObjectiveUsedNotFireSpell = true;
                    Main.CheckForObjectivesCompletedOrFailed(Balance.Objective.Use_fire_spells);
                }

			}
			else if (Player.Mana >= Player.MaxMana)
			{ //just spells are casted only when there is enough mana
				// Mana was at least MaxMana, so it ends at 0 or above.
				Player.ChangeMana(-Player.MaxMana); //remove mana before spell effect
				
				castIt = true;
			}
			else
			{ //not enough mana
				castIt = false;
			}
			
			//cast a bad spell or finish casting ultimate
			if (castIt)
			{
				// Flags are cleared before Throw so that CastingSpell stops steering this object
				// from the next step.
				Player.SpellIsBeingCasted = false;
				Player.UltimateIsBeingCasted = false;
				
				//throw
				float aimAngle = Player.GetAimAngle();
				Player.CatchedSpell.GetComponent<Spell>().Throw(aimAngle);
			}
			else
			{ //cancel casting
                Player.CancelSpell();
			}
		}
		
		public static void CancelSpell()
		{
			Player.SpellIsBeingCasted = false;
			Player.UltimateIsBeingCasted = false;
			Player.CatchedSpell.GetComponent<Spell>().RemoveFromGame();
		}
		
		private static float GetAimAngle()
		{
			// Radians in -PI..PI, from the oldest to the newest tracked position. If both points
			// are equal, Atan2 returns 0, a throw along +x.
			return Mathf.Atan2(Main.TapLastPositions[0].y - Main.TapLastPositions[Player.SpellLastPositionSteps - 1].y, Main.TapLastPositions[0].x - Main.TapLastPositions[Player.SpellLastPositionSteps - 1].x);
		}
		
		private static void Cast_Ultimate(Spell.TypesOfSpell typeOfUltimate)
		{
			if (Player.Mana >= Player.MaxMana)
			{
				Player.Mana -= Player.MaxMana; //remove mana before ultimate effect
				
				// The fixed angle PI/2 throws straight along +y.
				Player.CastSpell(typeOfUltimate, Player.StartCastingTapPosition, Mathf.PI/2);
			}
			else
			{
				DebugLogger.Log("No mana!");
			}
		}
		
		//play random spell sound from the set of sounds in the prefub
		private static void PlaySound(AudioClip[] sound)
		{
			// An empty clip array plays nothing, and the integer Random.Range never returns
			// sound.Length.
			if (sound.Length > 0)
			{
				int i = Random.Range(0, sound.Length);
				Sound.PlaySound(sound[i]);
			}
		}
		
		//Not int a card effect function (such are "Thunderstorm" for example)
		//Aimed monsters or armor spells instaed
		public static void CastSpell(Spell.TypesOfSpell typeOfSpell, Vector3 position, float angle)
		{
			//Create Spell Object
			GameObject obj = Instantiate(Resources.Load("Spells/Spell_" + typeOfSpell.ToString() ) ) as GameObject;

			Vector3 newPos = new Vector3();
			newPos = new Vector3(position.x, position.y, -100f); //throwing is apparently just a little above Y 0
			obj.transform.position = newPos;
			Main.Spells.Add(obj);
			
			//spell start sound
			Player.PlaySound(obj.GetComponent<Spell>().CastStartSound);
			
			//Set the obj's enterflight velocity by angle
			obj.GetComponent<Spell>().Throw(angle);
		}
		
		//kill the character and go to the game over window
		public static void Kill()
		{
            Main.GameOver();
		}
	}
}
