/*
 * Defines the upgrade catalogue and the rules for each level: caps, gold prices, numeric effects
 * and their shop text. Levels are stored in Save.UpgradeProgress, indexed by the enum's integer
 * value; AddUpgradeProgress writes them and the other methods read them. UpgradeEffect turns a
 * level into the number gameplay uses, such as ultimate-spell cooldowns and charges, and
 * UpgradeEffectText builds on it for display. Buyable, MaxUpgraded and IconText combine Save state
 * with Cost and MaxProgress, and AtLeastOneUpgradeBuyable scans every type through them.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public struct Upgrades
    {
        /// <summary>
        /// Values run without gaps from 0 to 27 and double as indices into Save.UpgradeProgress.
        /// AtLeastOneUpgradeBuyable walks them by casting 0..count-1, so new entries must keep the
        /// sequence gap-free, and renumbering an entry would make it read another slot of the saved
        /// progress.
        /// </summary>
        public enum UpgradeType
        {
            /// <summary>
            /// Not a purchasable upgrade; the scan in AtLeastOneUpgradeBuyable skips index 0.
            /// </summary>
            None = 0,
            Magic_damage = 1,
            Max_health = 2,
            Penetration = 3, //proskakivanie
            Fire_damage = 4,
            Pyroblast_radius = 5,
            Health_regeneration = 6,
            Armor = 7,
            Frostblast_charges = 8,
            Freeze_time = 9,
            Frostblast_radius = 10,
            Freeze_damage = 11,
            Fireball_cooldown = 12,
            Pyroblast_cast_time = 13,
            Frostblast_cooldown = 14,
            Decrease_damage = 15,
            Windflaw_charges = 16,
            Windflaw_cooldown_on_hit = 17,
            Windflaw_cooldown = 18,
            Air_damage = 19,
            Acidcloud_charges = 20,
            Acidcloud_cooldown = 21,
            Acidcloud_radius = 22,
            Acid_damage = 23,
            Thunderstorm_charges = 24,
            Thunderstorm_cooldown_on_hit = 25,
            Thunderstorm_cooldown = 26,
            Lightning_damage = 27,
        }

        /// <summary>
        /// Returns the highest level an upgrade can reach. Magic_damage, None and any unlisted type
        /// yield -1, which AddUpgradeProgress, MaxUpgraded and IconText treat as unlimited.
        /// </summary>
        public static int MaxProgress(UpgradeType upgradeType)
        {
            var maxProgress = -1;   // -1 everywhere means there is no limit

            switch (upgradeType) 
            {
            // Magic_damage is the only purchasable type without a cap, and Cost prices it with its
            // own curve.
            case UpgradeType.Magic_damage:
                maxProgress = -1;
                break;
            case UpgradeType.Penetration:
                maxProgress = 1;
                break;
            case UpgradeType.Fire_damage:
                maxProgress = 10;
                break;
            case UpgradeType.Pyroblast_radius:
                maxProgress = 3;
                break;
            case UpgradeType.Fireball_cooldown:
                maxProgress = 4;
                break;
            case UpgradeType.Pyroblast_cast_time:
                maxProgress = 3;
                break;
            case UpgradeType.Health_regeneration:
                maxProgress = 4;
                break;
            case UpgradeType.Armor:
                maxProgress = 5;
                break;
            case UpgradeType.Max_health:
                maxProgress = 10;
                break;
            case UpgradeType.Decrease_damage:
                maxProgress = 5;
                break;
            case UpgradeType.Frostblast_charges:
                maxProgress = 4;
                break;
            case UpgradeType.Freeze_time:
                maxProgress = 6;
                break;
            case UpgradeType.Frostblast_radius:
                maxProgress = 4;
                break;
            case UpgradeType.Freeze_damage:
                maxProgress = 10;
                break;
            case UpgradeType.Frostblast_cooldown:
                maxProgress = 6;
                break;
            case UpgradeType.Windflaw_charges:
                maxProgress = 3;
                break;
            case UpgradeType.Windflaw_cooldown_on_hit:
                maxProgress = 6;
                break;
            case UpgradeType.Windflaw_cooldown:
                maxProgress = 6;
                break;
            case UpgradeType.Air_damage:
                maxProgress = 10;
                break;
            case UpgradeType.Acidcloud_charges:
                maxProgress = 4;
                break;
            case UpgradeType.Acidcloud_cooldown:
                maxProgress = 6;
                break;
            case UpgradeType.Acidcloud_radius:
                maxProgress = 3;
                break;
            case UpgradeType.Acid_damage:
                maxProgress = 10;
                break;
            case UpgradeType.Thunderstorm_charges:
                // Thunderstorm_charges caps at 2, the lowest cap after Penetration's 1.
                maxProgress = 2;
                break;
            case UpgradeType.Thunderstorm_cooldown_on_hit:
                maxProgress = 10;
                break;
            case UpgradeType.Thunderstorm_cooldown:
                maxProgress = 10;
                break;
            case UpgradeType.Lightning_damage:
                maxProgress = 10;
                break;
            default:
                break;
            }

            return maxProgress;
        }

        /// <summary>
        /// Returns the gold price of reaching level progress; Buyable passes the current level plus
        /// one. Capped types delegate to Balance.UpgradeCost with their cap and two per-type
        /// constants. None and unlisted types return -1.
        /// </summary>
        public static int Cost(UpgradeType upgradeType, int progress)
        {
            int cost = -1;

            switch (upgradeType)
            {
                case UpgradeType.Magic_damage:
                    // Example: level 1 gives floor(1) × 1000 = 1000; level 2 gives 2^1.25 ≈ 2.38,
                    // floored to 2, so 2000; level 4 gives ≈ 5.66, so 5000.
                    cost = Mathf.FloorToInt(Mathf.Pow(progress, 1.25f)) * 1000;
                    break;
                case UpgradeType.Penetration:
                    // The cap is looked up again and passed as an argument, so changing a
                    // MaxProgress entry also changes what Balance.UpgradeCost receives.
                    cost = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 5, 5);
                    break;
                case UpgradeType.Pyroblast_radius:
                    cost = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 10, 400);
                    break;
                case UpgradeType.Fire_damage:
                    cost = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 15, 500);
                    break;
                case UpgradeType.Pyroblast_cast_time:
                    cost = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 20, 600);
                    break;
                case UpgradeType.Fireball_cooldown:
                    cost = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 25, 700);
                    break;
                case UpgradeType.Armor:
                    cost = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 3, 400);
                    break;
                case UpgradeType.Decrease_damage:
                    cost = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 5, 500);
                    break;
                case UpgradeType.Health_regeneration:
                    cost = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 10, 600);
                    break;
                case UpgradeType.Max_health:
                    cost = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 15, 700);
                    break;
                case UpgradeType.Frostblast_charges:
                    cost = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 5, 400);
                    break;
                case UpgradeType.Frostblast_cooldown:
                    cost = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 10, 500);
                    break;
                case UpgradeType.Frostblast_radius:
                    cost = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 15, 600);
                    break;
                case UpgradeType.Freeze_time:
                    cost = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 20, 700);
                    break;
                case UpgradeType.Freeze_damage:
                    cost = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 25, 800);
                    break;
                case UpgradeType.Windflaw_charges:
                    cost = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 30, 600);
                    break;
                case UpgradeType.Windflaw_cooldown:
                    cost = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 40, 700);
                    break;
                case UpgradeType.Windflaw_cooldown_on_hit:
                    cost = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 35, 800);
                    break;
                case UpgradeType.Air_damage:
                    cost = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 45, 900);
                    break;
                case UpgradeType.Acidcloud_charges:
                    cost = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 75, 800);
                    break;
                case UpgradeType.Acidcloud_cooldown:
                    cost = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 80, 900);
                    break;
                case UpgradeType.Acidcloud_radius:
                    cost = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 85, 1000);
                    break;
                case UpgradeType.Acid_damage:
                    cost = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 90, 1100);
                    break;
                case UpgradeType.Thunderstorm_charges:
                    cost = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 150, 1000);
                    break;
                case UpgradeType.Thunderstorm_cooldown:
                    cost = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 155, 1100);
                    break;
                case UpgradeType.Thunderstorm_cooldown_on_hit:
                    cost = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 160, 1200);
                    break;
                case UpgradeType.Lightning_damage:
                    cost = Balance.UpgradeCost(progress, MaxProgress(upgradeType), 165, 1300);
                    break;
            }

            return cost;
        }

        /// <summary>
        /// Converts a level into the value gameplay uses. Most effects are linear; damage, radius
        /// and cast-time bonuses add 0.1 per level, so Fire_damage level 3 gives 0.3. Cooldowns
        /// count down from a base by 0.5 s per level, and charges equal the level, except that
        /// Frostblast always gets one extra.
        /// </summary>
        public static double UpgradeEffect(UpgradeType upgradeType, int progress)
        {
            double result = 0;

            // зашита от накликивания в тутор (сброс прогресса)
            if (Main.GameState == Main.GameStates.Game && Main.CurrentLevel == 0)
                progress = 0;

            // Because of the reset above, during Game state on level 0 every type returns its
            // level-0 value whatever the saved level is; for example, Frostblast_cooldown gives 9
            // s and Thunderstorm_charges gives 0.
            switch (upgradeType)
            {
                case UpgradeType.Magic_damage:
                    result = progress * .25;
                    break;
                case UpgradeType.Penetration:
                    result = progress;
                    break;
                case UpgradeType.Pyroblast_radius:
                    result = progress * .1;
                    break;
                case UpgradeType.Fire_damage:
                    result = progress * .1;
                    break;
                case UpgradeType.Pyroblast_cast_time:
                    result = progress * .1;
                    break;
                case UpgradeType.Fireball_cooldown:
                    result = progress * .2;
                    break;
                case UpgradeType.Armor:
                    // At the cap of 5, Armor gives 100.
                    result = progress * 20;
                    break;
                case UpgradeType.Decrease_damage:
                    result = progress * 1;
                    break;
                case UpgradeType.Health_regeneration:
                    result = progress * .25;
                    break;
                case UpgradeType.Max_health:
                    result = progress * 10;
                    break;
                case UpgradeType.Frostblast_charges:
                    // Levels 0–4 give 1–5 Frostblast charges.
                    result = progress + 1;
                    break;
                case UpgradeType.Frostblast_cooldown:
                    // Computed in float, then widened to double: 9 s at level 0, down to 6 s at
                    // the cap of 6.
                    result = 9f - progress * .5f;
                    break;
                case UpgradeType.Frostblast_radius:
                    result = progress * .1;
                    break;
                case UpgradeType.Freeze_time:
                    result = progress * .5;
                    break;
                case UpgradeType.Freeze_damage:
                    result = progress * .1;
                    break;
                case UpgradeType.Windflaw_charges:
                    result = progress;
                    break;
                case UpgradeType.Windflaw_cooldown_on_hit:
                    // Level 6 gives about 0.3. The product is computed in float before widening,
                    // so the double is close to 0.3 but not exactly 0.3.
                    result = progress * .05f;
                    break;
                case UpgradeType.Windflaw_cooldown:
                    // 18 s at level 0, down to 15 s at the cap of 6.
                    result = 18f - progress * .5f;
                    break;
                case UpgradeType.Air_damage:
                    result = progress * .1;
                    break;
                case UpgradeType.Acidcloud_charges:
                    result = progress;
                    break;
                case UpgradeType.Acidcloud_cooldown:
                    // 12 s at level 0, down to 9 s at the cap of 6.
                    result = 12f - progress * .5f;
                    break;
                case UpgradeType.Acidcloud_radius:
                    result = progress * .1;
                    break;
                case UpgradeType.Acid_damage:
                    result = progress * .1;
                    break;
                case UpgradeType.Thunderstorm_charges:
                    result = progress;
                    break;
                case UpgradeType.Thunderstorm_cooldown_on_hit:
                    result = progress * .05f;
                    break;
                case UpgradeType.Thunderstorm_cooldown:
                    // 25 s at level 0, down to 20 s at the cap of 10.
                    result = 25f - progress * .5f;
                    break;
                case UpgradeType.Lightning_damage:
                    result = progress * .1;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Builds the shop label for the effect at a given level from UpgradeEffect, so the level-0
        /// reset applies here as well. Percent bonuses are multiplied by 100 and truncated; for
        /// example, Magic_damage level 3 gives 0.75, so "+75%". Unlisted types such as Penetration
        /// and None give an empty string.
        /// </summary>
        public static string UpgradeEffectText(UpgradeType upgradeType, int progress)
        {
            string resultString = string.Empty;

            switch (upgradeType)
            {
                case UpgradeType.Magic_damage:
                    resultString = "+" + Localization.GetSeparatedNumber((int)(UpgradeEffect(upgradeType, progress) * 100), true) + "%";
                    break;
                case UpgradeType.Pyroblast_radius:
                    resultString = "+" + Localization.GetSeparatedNumber((int)(UpgradeEffect(upgradeType, progress) * 100), true) + "%";
                    break;
                case UpgradeType.Fire_damage:
                    resultString = "+" + Localization.GetSeparatedNumber((int)(UpgradeEffect(upgradeType, progress) * 100), true) + "%";
                    break;
                case UpgradeType.Pyroblast_cast_time:
                    // Reductions take a minus sign; for example, Pyroblast_cast_time level 2 gives
                    // 0.2, so "-20%".
                    resultString = "-" + Localization.GetSeparatedNumber((int)(UpgradeEffect(upgradeType, progress) * 100), true) + "%";
                    break;
                case UpgradeType.Fireball_cooldown:
                    resultString = "-" + Localization.GetSeparatedNumber((int)(UpgradeEffect(upgradeType, progress) * 100), true) + "%";
                    break;
                case UpgradeType.Armor:
                    // The localized template's "[0]" placeholder receives the truncated effect;
                    // for example, Armor level 2 puts in "40".
                    resultString = Localization.GetLocalizedText("#upgrades_postfix_armor").Replace("[0]", ((int)(UpgradeEffect(upgradeType, progress))).ToString());
                    break;
                case UpgradeType.Decrease_damage:
                    resultString = Localization.GetLocalizedText("#upgrades_postfix_decrease_damage").Replace("[0]", ((int)(UpgradeEffect(upgradeType, progress))).ToString());
                    break;
                case UpgradeType.Health_regeneration:
                    // Truncated to two decimals: level 3 gives 0.75, then 75, then 0.75 again, so
                    // "+0.75" followed by the per-second suffix.
                    resultString = "+" + ((int)(UpgradeEffect(upgradeType, progress) * 100) / 100d).ToString() + " " + Localization.GetLocalizedText("#upgrades_postfix_per_second");
                    break;
                case UpgradeType.Max_health:
                    resultString = "+" + ((int)(UpgradeEffect(upgradeType, progress))).ToString();
                    break;
                case UpgradeType.Frostblast_charges:
                    // Shows the total charge count; for example, level 0 gives "1".
                    resultString = "" + ((int)(UpgradeEffect(upgradeType, progress))).ToString();
                    break;
                case UpgradeType.Frostblast_cooldown:
                    // Cooldowns print the full double, so level 1 gives "8.5" plus the seconds
                    // suffix; double.ToString uses the current culture's decimal separator.
                    resultString = UpgradeEffect(upgradeType, progress).ToString() + " " + Localization.GetLocalizedText("#upgrades_postfix_seconds");
                    break;
                case UpgradeType.Frostblast_radius:
                    resultString = "+" + Localization.GetSeparatedNumber((int)(UpgradeEffect(upgradeType, progress) * 100), true) + "%";
                    break;
                case UpgradeType.Freeze_time:
                    // Level 3 gives 1.5, so "+1.5" plus the seconds suffix.
                    resultString = "+" + UpgradeEffect(upgradeType, progress).ToString() + " " + Localization.GetLocalizedText("#upgrades_postfix_seconds");
                    break;
                case UpgradeType.Freeze_damage:
                    resultString = "+" + Localization.GetSeparatedNumber((int)(UpgradeEffect(upgradeType, progress) * 100), true) + "%";
                    break;
                case UpgradeType.Windflaw_charges:
                    resultString = ((int)(UpgradeEffect(upgradeType, progress))).ToString();
                    break;
                case UpgradeType.Windflaw_cooldown_on_hit:
                    // Level 6 gives about 0.3, which becomes 30 and then 0.3, so "-0.3" plus the
                    // seconds suffix.
                    resultString = "-" + ((int)(UpgradeEffect(upgradeType, progress) * 100) / 100d).ToString() + " " + Localization.GetLocalizedText("#upgrades_postfix_seconds");
                    break;
                case UpgradeType.Windflaw_cooldown:
                    resultString = UpgradeEffect(upgradeType, progress).ToString() + " " + Localization.GetLocalizedText("#upgrades_postfix_seconds");
                    break;
                case UpgradeType.Air_damage:
                    resultString = "+" + Localization.GetSeparatedNumber((int)(UpgradeEffect(upgradeType, progress) * 100), true) + "%";
                    break;
                case UpgradeType.Acidcloud_charges:
                    resultString = ((int)(UpgradeEffect(upgradeType, progress))).ToString();
                    break;
                case UpgradeType.Acidcloud_cooldown:
                    resultString = UpgradeEffect(upgradeType, progress).ToString() + " " + Localization.GetLocalizedText("#upgrades_postfix_seconds");
                    break;
                case UpgradeType.Acidcloud_radius:
                    resultString = "+" + Localization.GetSeparatedNumber((int)(UpgradeEffect(upgradeType, progress) * 100), true) + "%";
                    break;
                case UpgradeType.Acid_damage:
                    resultString = "+" + Localization.GetSeparatedNumber((int)(UpgradeEffect(upgradeType, progress) * 100), true) + "%";
                    break;
                case UpgradeType.Thunderstorm_charges:
                    resultString = ((int)(UpgradeEffect(upgradeType, progress))).ToString();
                    break;
                case UpgradeType.Thunderstorm_cooldown_on_hit:
                    resultString = "-" + ((int)(UpgradeEffect(upgradeType, progress) * 100) / 100d).ToString() + " " + Localization.GetLocalizedText("#upgrades_postfix_seconds");
                    break;
                case UpgradeType.Thunderstorm_cooldown:
                    resultString = UpgradeEffect(upgradeType, progress).ToString() + " " + Localization.GetLocalizedText("#upgrades_postfix_seconds");
                    break;
                case UpgradeType.Lightning_damage:
                    resultString = "+" + Localization.GetSeparatedNumber((int)(UpgradeEffect(upgradeType, progress) * 100), true) + "%";
                    break;
            }
            return resultString;
        }

        /// <summary>
        /// Adds to the stored level and clamps it to the cap when one exists; for example,
        /// Penetration at 1 plus 1 becomes 2 and is set back to 1. Only the upper bound is checked,
        /// and unlimited types are never clamped.
        /// </summary>
        public static void AddUpgradeProgress(UpgradeType upgradeType, int addProgress)
        {
            Save.UpgradeProgress[(int) upgradeType] += addProgress;                     // итоговый результат увеличился

            //  если превышена последняя прокачка          и не безлимитный
            if (Save.UpgradeProgress[(int)upgradeType] > MaxProgress(upgradeType)  &&  MaxProgress(upgradeType) != -1) 
                Save.UpgradeProgress[(int)upgradeType] = MaxProgress(upgradeType);    // и итоговый результат не больше последней прокачки
        }

        /// <summary>
        /// Returns true when current gold covers the next level's price. It does not check the cap,
        /// so callers pair it with MaxUpgraded, as AtLeastOneUpgradeBuyable does.
        /// </summary>
        public static bool Buyable(UpgradeType upgradeType)
        {
            var result = false;
            // Example: at level 2 the price compared is Cost(type, 3).
            if (Save.Gold >= Cost(upgradeType, 1 + Save.UpgradeProgress[(int) upgradeType]))
                result = true;

            return result;
        }

        /// <summary>
        /// A capped type counts as maxed once its level is at or above the cap; unlimited types
        /// (-1) never do.
        /// </summary>
        public static bool MaxUpgraded(UpgradeType upgradeType)
        {
            var result = false;

            // не безлимитный   //  и текущий прогресс             //  больше максимального
            if (MaxProgress(upgradeType) != -1  &&  Save.UpgradeProgress[(int)upgradeType] >= MaxProgress(upgradeType))
                result = true;

            return result;
        }

        /// <summary>
        /// Builds the level badge: "3/10" for capped types and just "3" for unlimited ones.
        /// </summary>
        public static string IconText(UpgradeType upgradeType)
        {
            var resultString = string.Empty;

            var currentProgressString = string.Empty;
            var divider = "/";
            var maxProgressString = string.Empty;

            currentProgressString = Save.UpgradeProgress[(int)upgradeType].ToString();
            if (MaxProgress(upgradeType) != -1)
            {
                maxProgressString = MaxProgress(upgradeType).ToString();
                resultString = currentProgressString + divider + maxProgressString;
            }
            else
            {
                resultString = currentProgressString;
            }

            return resultString;
        }

        //Проверка есть ли доступные для покупки улучшения, если есть, то true.
        public static bool AtLeastOneUpgradeBuyable()
        {
            var buyable = false;

            // Walks every enum value by its integer, relying on the gap-free numbering, and stops
            // at the first upgrade that can be bought.
            for (int i = 0; i < Main.CountEnum<UpgradeType>(); i++)
            {
                // not None (first entry)  АНД  проверка что улучшение не улучшено до упора  АНД  доступно для покупки
                if (i != 0  &&  MaxUpgraded((UpgradeType)i) == false  &&  Buyable((UpgradeType)i))
                {
                    buyable = true;
                    break;
                }
            }

            return buyable;
        }

    }
}
