/*
 * Tracks charges and recharge timers for four area spells and mirrors them onto GUI buttons. Each
 * spell's state lives in three static arrays indexed 0–3 through SpellToNumber and NumberToSpell,
 * and all callers share them. ResetCooldowns must run first, because it looks up the button
 * transforms that every redraw writes to, and then it refills all charges. CooldownsUpdate
 * advances the timers by Time.deltaTime. TryToCast spends a charge and starts the timer if the
 * timer is idle. Capacities and timer lengths come from Upgrades values, which are computed from
 * Save.UpgradeProgress.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class UltimateSpells : MonoBehaviour
    {
        public const float ThunderstormDamage = 400f; 
        /// <summary>
        /// _cooldown[i] holds the seconds left until the next charge returns, and is 0 when the
        /// timer is idle or the spell is full; _charges[i] holds the charges ready now. Both are
        /// static, so every caller shares one set.
        /// </summary>
        private static readonly float[] _cooldown = new float[UltimateSpellsCount];
        private static readonly int[] _charges = new int[UltimateSpellsCount];
        /// <summary>
        /// These are the button roots under Spell_Panel. They stay null until ResetCooldowns fills
        /// them, and RedrawSpellButton dereferences them, so nothing may redraw before that call.
        /// </summary>
        private static readonly Transform[] _spellSlots = new Transform[UltimateSpellsCount];

        public const float WindflawImmunePullKoef = .5f;

        public const float WindflawSpeed = 17.5f;

        /// <summary>
        /// This is the size of the three arrays and the loop bound, and it must equal the number of
        /// spells mapped in SpellToNumber and NumberToSpell (indices 0–3).
        /// </summary>
        private const int UltimateSpellsCount = 4;

        /// <summary>
        /// Gives the seconds one charge takes to come back, read from the spell's cooldown upgrade
        /// level; any other spell type returns 0.
        /// </summary>
        public static float MaxCooldown(Spell.TypesOfSpell typeOfSpell)
        {
            var maxCooldown = 0f;
            switch (typeOfSpell)
            {
                case Spell.TypesOfSpell.Frostblast:
                    maxCooldown = (float)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Frostblast_cooldown, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Frostblast_cooldown]);

                    // In level 0 the cap applies: UpgradeEffect forces progress to 0 during Game
                    // state there, so the base 9 s becomes 1.5 s.
                    if (Main.CurrentLevel == 0  &&  maxCooldown > 1.5f)
                        maxCooldown = 1.5f;
                    break;
                case Spell.TypesOfSpell.Thunderstorm:
                    maxCooldown = (float)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Thunderstorm_cooldown, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Thunderstorm_cooldown]);
                    break;
                case Spell.TypesOfSpell.Windflaw:
                    maxCooldown = (float)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Windflaw_cooldown, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Windflaw_cooldown]);
                    break;
                case Spell.TypesOfSpell.Acidcloud:
                    maxCooldown = (float)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Acidcloud_cooldown, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Acidcloud_cooldown]);
                    break;
                default:
                    return 0f;
            }
            return maxCooldown;
        }

        /// <summary>
        /// Gives the charge capacity from the charges upgrade, truncated to int. Frostblast starts
        /// at 1 (progress + 1) and the other three start at 0; a capacity of 0 draws the button as
        /// locked. Unlisted types fall through to 0.
        /// </summary>
        public static int MaxCharges(Spell.TypesOfSpell typeOfSpell)
        {
            var maxCharges = 0;
            switch (typeOfSpell)
            {
                case Spell.TypesOfSpell.Frostblast:
                    maxCharges = (int)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Frostblast_charges, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Frostblast_charges]);

                    // In level 0, Frostblast is held at 0 during the fireball and pyroblast
                    // tutorial steps; at other steps it keeps its value, which is 1 once
                    // UpgradeEffect resets progress.
                    if (Main.CurrentLevel == 0)
                        if (Main.CurrentTutorialStep == Tutorial.TutorialSteps.FireballShow || 
                            Main.CurrentTutorialStep == Tutorial.TutorialSteps.FireballPractice ||
                            Main.CurrentTutorialStep == Tutorial.TutorialSteps.PyroblastShow ||
                            Main.CurrentTutorialStep == Tutorial.TutorialSteps.PyroblastPractice)
                            maxCharges = 0;
                    break;
                case Spell.TypesOfSpell.Thunderstorm:
                    maxCharges = (int)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Thunderstorm_charges, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Thunderstorm_charges]);
                    // The other three spells get no charges anywhere in level 0.
                    if (Main.CurrentLevel == 0)
                        maxCharges = 0;
                    break;
                case Spell.TypesOfSpell.Windflaw:
                    maxCharges = (int)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Windflaw_charges, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Windflaw_charges]);
                    if (Main.CurrentLevel == 0)
                        maxCharges = 0;
                    break;
                case Spell.TypesOfSpell.Acidcloud:
                    maxCharges = (int)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Acidcloud_charges, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Acidcloud_charges]);
                    if (Main.CurrentLevel == 0)
                        maxCharges = 0;
                    break;
            }
            return maxCharges;
        }


        /// <summary>
        /// Rebinds each slot to the child of GuiGame/Spell_Panel whose name matches the spell
        /// enum's text; for example, index 1 looks for "Thunderstorm". It then refills every spell,
        /// so call it before anything that redraws.
        /// </summary>
        public static void ResetCooldowns()
        {
            for (int i = 0; i < UltimateSpellsCount; i++)
                _spellSlots[i] = Main.GuiGame.transform.FindChild("Spell_Panel").FindChild(NumberToSpell(i).ToString());

            FullyRefreshCooldowns();
        }

        /// <summary>
        /// Empties all charges and starts each timer at full length, so every spell recharges from
        /// scratch. With capacity 0 the timer is set, but CooldownRefresh never runs it.
        /// </summary>
        public static void CurseCooldowns()
        {
            for (int i = 0; i < UltimateSpellsCount; i++)
            {
                _cooldown[i] = MaxCooldown(NumberToSpell(i));
                _charges[i] = 0;
                RedrawSpellButton(NumberToSpell(i));
            }
        }

        /// <summary>
        /// Does the opposite of CurseCooldowns: timers go to zero and charges go to capacity, which
        /// is the state CooldownRefresh leaves untouched.
        /// </summary>
        public static void FullyRefreshCooldowns()
        {
            for (int i = 0; i < UltimateSpellsCount; i++)
            {
                _cooldown[i] = 0f;
                _charges[i] = MaxCharges(NumberToSpell(i));
                RedrawSpellButton(NumberToSpell(i));
            }
        }

        public static void CooldownsUpdate()
        {
            for (int i = 0; i < UltimateSpellsCount; i++)
                CooldownRefresh(NumberToSpell(i), Time.deltaTime);
        }

        /// <summary>
        /// Runs a timer only while the spell is below capacity and the timer is positive; in any
        /// other case the spell is not redrawn here either.
        /// </summary>
        public static void CooldownRefresh(Spell.TypesOfSpell typeOfSpell, float decreaseTime)
        {
            int index = SpellToNumber(typeOfSpell);

            if (_charges[index] < MaxCharges(typeOfSpell)  &&  _cooldown[index] > 0f)  //  если выбранный спелл не имеет полного заряда и кулдаун больше нуля,
            {
                _cooldown[index] -= decreaseTime;               //  то уменьшить кулдаун

                if (_cooldown[index] <= 0)                      //  а здесь проверка на то что кулдаун истёк
                {
                    _charges[index]++;                          //  если да, то полный заряд ++
                    // Overshoot carries into the next charge. Example: capacity 2, full cooldown 9
                    // s, 0 charges, 0.2 s left and decreaseTime 0.5; the timer drops to -0.3,
                    // charges become 1, and the timer becomes 8.7.
                    if (_charges[index] < MaxCharges(typeOfSpell)) //  и если у спелла не полный заряд
                        _cooldown[index] += MaxCooldown(typeOfSpell); // повторно устанавливается максимальный кулдаун (но он уже восстановится дополнительно через следующую итерацию)
                    else
                        _cooldown[index] = 0f;                  //  а если заряд полный, то кулдаун жёстко ставится ещё раз ровно на ноль
                }
                RedrawSpellButton(typeOfSpell);                 //  в результате отрисовываем итог
            }
        }

        /// <summary>
        /// Returns false and changes nothing when no charge is ready.
        /// </summary>
        public static bool TryToCast(Spell.TypesOfSpell typeOfSpell)
        {
            bool result = false;
            int index = SpellToNumber(typeOfSpell);

            if (CanBeCasted(typeOfSpell))                   //  если возможно использовать спелл
            {
                result = true;                              //  то результирующая переменная true
                _charges[index]--;                          //  зарядов уменьшается на один
                // A timer already running from an earlier cast is left as it is, so spent charges
                // return one cycle at a time through the single timer. Example: with 3 charges and
                // a 9 s cooldown, casting twice 1 s apart leaves 8 s on the timer, not a second 9
                // s.
                if (_cooldown[index] <= 0f)                      
                    _cooldown[index] = MaxCooldown(typeOfSpell);  //  если спелл был использован, на спелле всегда стоит один кулдаун
                RedrawSpellButton(typeOfSpell);             //  и здесь перерисовываем кнопку
            }

            return result;
        }

        /// <summary>
        /// A spell counts as ready when it has at least one charge; the timer is not checked.
        /// </summary>
        public static bool CanBeCasted(Spell.TypesOfSpell typeOfSpell)
        {
            bool result = false;
            int index = SpellToNumber(typeOfSpell);
                            
            if (_charges[index] > 0)    // если число зарядов выбранного спелла больше нуля
                  result = true;        // значит доступен каст

            return result;
        }

        /// <summary>
        /// Updates the charge label, then sizes three overlay sprites as fractions of the Button
        /// sprite's width.
        /// </summary>
        private static void RedrawSpellButton(Spell.TypesOfSpell typeOfSpell)
        {
            int index = SpellToNumber(typeOfSpell);

            _spellSlots[index].FindChild("Charges").GetComponent<TextMesh>().text = _charges[SpellToNumber(typeOfSpell)].ToString();

            if (MaxCharges(typeOfSpell) > 0)
            {
                // Gives the timer as a fraction of the full cooldown; for example, 4.5 s of 9 s
                // gives half the button width.
                float currentCooldown = _cooldown[index] / MaxCooldown(typeOfSpell);

                // With no charge ready, the solid Hard bar shows progress under a full Locked
                // overlay; otherwise only the Soft bar shows progress while the button stays
                // usable.
                if (_charges[index] == 0)
                {
                    // кулдаун с основными текстурками ставится в зависимости от того,
                    // разблокирована ли кнопка и не использован ли последний доступный кастинг
                    _spellSlots[index].FindChild("Cooldowns").FindChild("Hard")
                        .GetComponent<GuiSprite>().XSizeByWidth = currentCooldown * _spellSlots[index].FindChild("Button").GetComponent<GuiSprite>().XSizeByWidth;
                    _spellSlots[index].FindChild("Cooldowns").FindChild("Locked")
                        .GetComponent<GuiSprite>().XSizeByWidth = _spellSlots[index].FindChild("Button").GetComponent<GuiSprite>().XSizeByWidth;
                    _spellSlots[index].FindChild("Cooldowns").FindChild("Soft")
                        .GetComponent<GuiSprite>().XSizeByWidth = 0;
                }
                else
                {
                    // аналогично выше, если доступен хотя бы один каст, кулдаун с прозрачным фоном ставится в зависимости от
                    // оставшегося кулдауна
                    _spellSlots[index].FindChild("Cooldowns").FindChild("Hard")
                        .GetComponent<GuiSprite>().XSizeByWidth = 0;
                    _spellSlots[index].FindChild("Cooldowns").FindChild("Locked")
                        .GetComponent<GuiSprite>().XSizeByWidth = 0;
                    _spellSlots[index].FindChild("Cooldowns").FindChild("Soft")
                        .GetComponent<GuiSprite>().XSizeByWidth = currentCooldown * _spellSlots[index].FindChild("Button").GetComponent<GuiSprite>().XSizeByWidth;
                }
                _spellSlots[index].FindChild("Charges").gameObject.SetActive(true);
            }
            else
            {
                // если спелл не прокачан и имеет ноль зарядов, то цвета кулдауна ставятся жёстко на максимум
                _spellSlots[index].FindChild("Cooldowns").FindChild("Hard")
                    .GetComponent<GuiSprite>().XSizeByWidth = _spellSlots[index].FindChild("Button").GetComponent<GuiSprite>().XSizeByWidth;
                _spellSlots[index].FindChild("Cooldowns").FindChild("Locked")
                    .GetComponent<GuiSprite>().XSizeByWidth = _spellSlots[index].FindChild("Button").GetComponent<GuiSprite>().XSizeByWidth;
                _spellSlots[index].FindChild("Cooldowns").FindChild("Soft")
                    .GetComponent<GuiSprite>().XSizeByWidth = 0;

                // With capacity 0 the count label is hidden and the button stays fully covered.
                _spellSlots[index].FindChild("Charges").gameObject.SetActive(false);
            }


        }

        /// <summary>
        /// Gives a spell's array index and must stay the inverse of NumberToSpell. Any other type
        /// gives -1, so only these four types may be passed to the methods that index the arrays.
        /// </summary>
        private static int SpellToNumber(Spell.TypesOfSpell typeOfSpell)
        {
            switch (typeOfSpell)
            {
                case Spell.TypesOfSpell.Frostblast: return 0;
                case Spell.TypesOfSpell.Thunderstorm: return 1;
                case Spell.TypesOfSpell.Windflaw: return 2;
                case Spell.TypesOfSpell.Acidcloud: return 3;
                default: return -1;
            }
        }

        /// <summary>
        /// Inverse of SpellToNumber for 0–3; the loops above rely on it to visit every spell once.
        /// </summary>
        private static Spell.TypesOfSpell NumberToSpell(int numOfSpell)
        {
            switch (numOfSpell)
            {
                case 0: return Spell.TypesOfSpell.Frostblast;
                case 1: return Spell.TypesOfSpell.Thunderstorm;
                case 2: return Spell.TypesOfSpell.Windflaw;
                case 3: return Spell.TypesOfSpell.Acidcloud;
                default: return Spell.TypesOfSpell.None;
            }
        }

    }
}
