/*
 * Sends Unity Analytics custom events for game milestones. Each static method builds a
 * string-keyed dictionary of parameters and passes it with a fixed event name to
 * Analytics.CustomEvent. The player id comes from the device identifier and reaches Analytics
 * through SetPlayerId. Progress events read totals from Save, and SendTestDataToIntegrate calls
 * every event method once with fixed test values.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

namespace Assets.Scripts
{
    public class GameAnalytics : MonoBehaviour
    {
        public enum TutorialStepName
        {
            Test,
            StartScreen,
            FireballShow,
            FireballPractice,
            PyroblastShow,
            PyroblastPractice,
            FrostblastShow,
            FrostblastPractice,
            Practice,
            TutorialComplete
        }
        
        public enum LeaveReviewType
        {
            Test,
            SettingsWindowOpen,
            SettingsWindowYes,
            DialogAppear,
            DialogYes
        }
        
        /// <summary>
        /// Read once when the class is first initialised; Analytics receives it only through
        /// SetPlayerId.
        /// </summary>
        public static string PlayerId = SystemInfo.deviceUniqueIdentifier;

        public static void SetPlayerId()
        {
            Analytics.SetUserId(PlayerId);
        }

        /// <summary>
        /// Emits each of the nine event types once, with -1 for numeric arguments and "Test" for
        /// strings, after setting the user gender to Unknown.
        /// </summary>
        public static void SendTestDataToIntegrate()
        {
            DebugLogger.Log("Integration with Unity Analytics Dashboard started!");
            Analytics.SetUserGender(Gender.Unknown);
            FirstGameLaunch();
            FinishTutorialStep(TutorialStepName.Test);
            CompleteLevel(-1, false, -1);
            UnlockWorld(false);
            Sharing("Test", false);
            ButtonMoreGames();
            LeaveReview(LeaveReviewType.Test, "Test");
            WatchAd(-1L);
            BuyIap(IapPurchaser.IapPurchaseType.gold1.ToString());
        }

        public static void FirstGameLaunch()
        {
            var customEventName = "FirstGameLaunch";
            var eventData = new Dictionary<string, object>();
            eventData.Add("platform", Application.platform.ToString());
            eventData.Add("system_language", Application.systemLanguage.ToString());
            Analytics.CustomEvent(customEventName, eventData);
        }
        
        public static void FinishTutorialStep(TutorialStepName stepName)
        {
            var customEventName = "FinishTutorialStep";
            var eventData = new Dictionary<string, object>();
            eventData.Add("step_name", stepName.ToString());
            Analytics.CustomEvent(customEventName, eventData);
        }

        public static void CompleteLevel(int levelNumber, bool firstTime, int stars)
        {
            // Total play time is the saved history plus the unsaved time since the last save,
            // truncated to a whole number; e.g. 3600 + (int)12.7 gives 3612.
            var curTimePlayed = Save.HistoryTimePlayed + (int)Save.TimePlayedFromLastSave;
            
            var customEventName = "CompleteLevel";
            var eventData = new Dictionary<string, object>();
            eventData.Add("level_number", levelNumber);
            eventData.Add("first_time", firstTime);
            eventData.Add("stars", stars);
            eventData.Add("history_gold", Save.HistoryGold);
            eventData.Add("time_played", curTimePlayed);
            Analytics.CustomEvent(customEventName, eventData);
        }

        public static void UnlockWorld(bool forGold)
        {
            // UnlockedLevels - 1 is the index of the highest unlocked level, so the reported world
            // is the one containing that level.
            var worldNumber = LevelMap.WorldNumberByLevelNumber(Save.UnlockedLevels - 1);
            var curTimePlayed = Save.HistoryTimePlayed + (int)Save.TimePlayedFromLastSave;
            
            var customEventName = "UnlockWorld";
            var eventData = new Dictionary<string, object>();
            eventData.Add("world_number", worldNumber);
            eventData.Add("for_gold", forGold);
            eventData.Add("history_gold", Save.HistoryGold);
            eventData.Add("time_played", curTimePlayed);
            Analytics.CustomEvent(customEventName, eventData);
        }

        public static void Sharing(string platformName, bool rewarded)
        {
            var customEventName = "Sharing";
            var eventData = new Dictionary<string, object>();
            eventData.Add("platform_name", platformName);
            eventData.Add("rewarded", rewarded);
            Analytics.CustomEvent(customEventName, eventData);
        }

        /// <summary>
        /// The parameter dictionary is empty, so only the event name carries information.
        /// </summary>
        public static void ButtonMoreGames()
        {
            var customEventName = "ButtonMoreGames";
            var eventData = new Dictionary<string, object>();
            Analytics.CustomEvent(customEventName, eventData);
        }
        
        public static void LeaveReview(LeaveReviewType stepType, string market)
        {
            var customEventName = "LeaveReview";
            var eventData = new Dictionary<string, object>();
            // The enum value is stored as is, while FinishTutorialStep converts its enum to a
            // string first.
            eventData.Add("step_type", stepType);
            eventData.Add("market", market);
            Analytics.CustomEvent(customEventName, eventData);
        }

        public static void WatchAd(long addGold)
        {
            var customEventName = "WatchAd";
            var eventData = new Dictionary<string, object>();
            eventData.Add("add_gold", addGold);
            Analytics.CustomEvent(customEventName, eventData);
        }

        public static void BuyIap(string iapType)
        {
            var customEventName = "BuyIap";
            var eventData = new Dictionary<string, object>();
            // iapType is a free string; the test path passes the name of
            // IapPurchaser.IapPurchaseType.gold1.
            eventData.Add("iap_type", iapType);
            Analytics.CustomEvent(customEventName, eventData);
        }
    }
}
