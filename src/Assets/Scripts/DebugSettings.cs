/*
 * Provides static debug cheat commands and compile-time switches for testing the game. Most
 * commands change state held in Save, write it with Save.WriteOnDisk, then refresh the upgrade
 * window and upgrade tree only if those GUI objects exist, and report through DebugLogger.Log. The
 * level unlock commands extend Save.LevelProgress alongside Save.UnlockedLevels, or destroy the
 * wall when the last unlocked slot is not a level. DebugCheatShowHelp lists the intended key
 * bindings as on-screen text, and the const bool switches at the end are fixed when the code is
 * compiled.
 */
using UnityEngine;
// ReSharper disable ConvertClosureToMethodGroup
// ReSharper disable RedundantAssignment
// ReSharper disable RedundantNameQualifier
// ReSharper disable RedundantBlock
// ReSharper disable RedundantBlockBraces

namespace Assets.Scripts
{
    public class DebugSettings
    {
        public static void DebugCheatAddGold()
        {
            // Passes false as the second argument to Main.ChangeGold, and the save is written
            // right after so the change persists.
            var delta = 2000000;
            Main.ChangeGold(delta, false);
            Save.WriteOnDisk();

            // Each refresh is guarded because these windows may not be open; refreshing keeps
            // displayed costs and gold in step with the new balance.
            if (Main.GuiUpgradeWindow != null)
            {
                Main.RefreshUpgradeWindow(Main.CurrentUpgrade);
            }

            if (Main.GuiUpgrades != null)
            {
                Main.RefreshUpgradesTree();
            }
            DebugLogger.Log("Add +" + delta + " gold! Current gold: " + Save.Gold);
        }

        public static void DebugCheatDecreaseGold()
        {
            // Removes half of the current gold, so repeated use keeps halving the balance without
            // taking it past zero.
            var delta = Save.Gold / 2;
            Main.ChangeGold(-delta, false);
            Save.WriteOnDisk();

            if (Main.GuiUpgradeWindow != null)
            {
                Main.RefreshUpgradeWindow(Main.CurrentUpgrade);
            }

            if (Main.GuiUpgrades != null)
            {
                Main.RefreshUpgradesTree();
            }
            DebugLogger.Log("Decrease -" + delta + " gold! Current gold: " + Save.Gold);
        }

        public const int UpAllUpgradesByCommand = 25;
        public static void DebugCheatFullUpgrades()
        {
            // Casts each index from 0 up to the enum's count to UpgradeType, so this relies on the
            // enum values running contiguously from 0; every type gets 25 more progress through
            // Upgrades.AddUpgradeProgress.
            for (var i = 0; i < Main.CountEnum<Upgrades.UpgradeType>(); i++)
            {
                Upgrades.AddUpgradeProgress((Upgrades.UpgradeType)i, UpAllUpgradesByCommand);
            }
            Save.WriteOnDisk();

            if (Main.GuiUpgradeWindow != null)
            {
                Main.RefreshUpgradeWindow(Main.CurrentUpgrade);
            }

            if (Main.GuiUpgrades != null)
            {
                Main.RefreshUpgradesTree();
            }
            DebugLogger.Log("All upgrades maxed");
        }

        public static void DebugCheatResetUpgrades()
        {
            for (var i = 0; i < Main.CountEnum<Upgrades.UpgradeType>(); i++)
            {
                // Writes the save array directly instead of going through Upgrades, and needs
                // UpgradeProgress to hold at least as many entries as the enum has values.
                Save.UpgradeProgress[i] = 0;
            }
            Save.WriteOnDisk();

            if (Main.GuiUpgradeWindow != null)
            {
                Main.RefreshUpgradeWindow(Main.CurrentUpgrade);
            }

            if (Main.GuiUpgrades != null)
            {
                Main.RefreshUpgradesTree();
            }
            DebugLogger.Log("All upgrades reseted");
        }

        public const int NumberOfUnlockedLevelsByCommand = 1;
        public const int NumberOfUnlockedLevelsByCommandLarge = 180;
        public static void DebugCheatUnlockLevels()
        {
            var previousUnlockedLevels = Save.UnlockedLevels;

            // UnlockedLevels - 1 is the index of the newest unlocked slot; if LevelMap says it is
            // not a level, the else branch destroys the wall instead of unlocking.
            if (LevelMap.IsLevel(Save.UnlockedLevels - 1))
            {
                Save.UnlockedLevels = Save.UnlockedLevels + NumberOfUnlockedLevelsByCommand;
                // Marks the previously newest level with progress 4 before adding entries for the
                // newly unlocked ones.
                Save.LevelProgress[previousUnlockedLevels - 1] = 4;
                // Example: with 5 levels unlocked, UnlockedLevels becomes 6, this loop adds
                // nothing, and one 0 entry is added, so a LevelProgress list of 5 ends with 6
                // entries; the count keeps matching UnlockedLevels when it matched before the
                // call.
                for (var i = previousUnlockedLevels - 1; i < Save.UnlockedLevels - 2; i++)
                {
                    Save.LevelProgress.Add(4);
                }
                Save.LevelProgress.Add(0);
                // The newest unlocked level becomes the last level, which SetScrollingToLastLevel
                // then scrolls the map to.
                Save.LastLevel = Save.UnlockedLevels - 1;
                Save.WriteOnDisk();

                // Map scroll limits are recomputed before scrolling so the new levels fall inside
                // the range; ProgressStars is recomputed from the changed progress before the menu
                // resources redraw.
                LevelMap.RefreshScrollingMinMaxPositions();
                LevelMap.SetScrollingToLastLevel();
                Main.ProgressStars = Main.CalculateProgressStars();
                Main.RefreshMainMenuResources();
                DebugLogger.Log("New " + NumberOfUnlockedLevelsByCommand + " levels unlocked");
            }
            else
            {
                // Passes false to Main.DestroyWall; no level counts change in this branch.
                Main.DestroyWall(false);
                DebugLogger.Log("Wall unlocked");
            }
        }

        public static void DebugCheatUnlockLevelsLarge()
        {
            var previousUnlockedLevels = Save.UnlockedLevels;

            if (LevelMap.IsLevel(Save.UnlockedLevels - 1))
            {
                Save.UnlockedLevels = Save.UnlockedLevels + NumberOfUnlockedLevelsByCommandLarge;
                Save.LevelProgress[previousUnlockedLevels - 1] = 4;
                // Example: with 5 unlocked, UnlockedLevels becomes 185, index 4 is set to 4, the
                // loop adds 179 entries of 4 (i from 4 to 182), and one 0 is added, giving 185
                // entries.
                for (var i = previousUnlockedLevels - 1; i < Save.UnlockedLevels - 2; i++)
                {
                    Save.LevelProgress.Add(4);
                }
                Save.LevelProgress.Add(0);
                Save.LastLevel = Save.UnlockedLevels - 1;
                Save.WriteOnDisk();

                LevelMap.RefreshScrollingMinMaxPositions();
                LevelMap.SetScrollingToLastLevel();
                Main.ProgressStars = Main.CalculateProgressStars();
                Main.RefreshMainMenuResources();
                DebugLogger.Log("New " + NumberOfUnlockedLevelsByCommandLarge + " levels unlocked");
            }
            else
            {
                Main.DestroyWall(false);
                DebugLogger.Log("Wall unlocked");
            }
        }


        public static void DebugCheatShowConsole()
        {
            // Toggles between creating and removing the console, so one command both opens and
            // closes it.
            if (DebugLogger.UseConsole == false)
            {
                DebugLogger.CreateConsole();
            }
            else
            {
                DebugLogger.RemoveConsole();
            }
        }

        public static void DebugCheatShowAd()
        {
            // The reward must be set before the ad is shown, giving this debug ad the
            // DebugRewardGold reward.
            Ads.RewardForAd = Ads.DebugRewardGold;
            Ads.ShowVideoAd();
        }

        public static void DebugCheatResetProgress()
        {
            Main.ResetProgress();
        }

        public static void DebugCheatShowHelp()
        {
            // The letters in this text are the only record here of the intended key bindings; the
            // text is shown through TextEffect at Vector3.zero.
            TextEffect.AddTextEffect(Vector3.zero, TextEffect.TypeOfEffect.DebugHelp,
                "HELP:\n\nH — show Help\nG — add Gold\nD — Decrease gold\nF — Full upgrades\nU — reset Upgrades\nW — unlock " +
                NumberOfUnlockedLevelsByCommand + " World levels\nL — unlock a Lot of levels (" + NumberOfUnlockedLevelsByCommandLarge + ")\nR — Reset progress\n" +
                "C — show Console\nA — show Ad\nP — Print screen\nV — Video (screenshoting)");
        }



        public static bool ContinuousScreenshoting;
        public static long ContinuousScreenshotingFrameNumber;


        public const Monster.TypeOfMonster DebugSpawningMonster = Monster.TypeOfMonster.Skeleton_wizard_purple;
        public const float DebugSpawnMonsterMinTime = 4.21f;
        public const float DebugSpawnMonsterMaxTime = 5.5f;
        public const Monster.TypeOfMonster DebugSpawningBoss = Monster.TypeOfMonster.Boss_skeleton_twin_mage;


        // debug on/off:
        public const bool StartOnLevel = false;
        /// <summary>
        /// Being const, each switch is fixed at compile time, so code guarded by one cannot change
        /// at run time and needs a rebuild to change.
        /// </summary>
        public const bool ImmortalFort = false;
        public const bool OneShotFort = false;
        public const bool ShortLevel = false;
        public const bool HardmodeOn = false;
        public const bool SpawnDebugMonsters = false;
        public const bool SpawnDebugGroups = false;
        public const bool ZeroSpellCooldowns = false;
        public const bool SpawnDebugBossAfterEveryLevel = false;
        public const bool AdsDisabled = false;
        public const bool InternetAlwaysExists = false;
        public const bool InternetAlwaysNotExists = false;
        public const bool CheapUpgrades = false;
        public const bool LowerFps = false;
        public const bool OnlyMobile = false;
        public const bool ResetSave = false;
        public const bool MuteSounds = false;
        public const bool SendTestAnalyticsDataForIntegration = false;
        public const bool ShowDebugCheatButtons = false;
        public const bool UseConsoleOnStart = false;
        public const bool ShowActiveButtonsNames = false;
        public const bool ShowDamage = false;
        public const bool HideWaveNumber = false;
        public const bool HideObjectivesTexts = false;
    }
}
