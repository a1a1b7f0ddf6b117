/*
 * Shows Unity Ads rewarded videos and pays out gold when one is watched to the end. CanShowVideoAd
 * needs a ready ad and a positive RewardForAd. ShowVideoAd registers HandleShowResult as the
 * result callback. A finished ad updates the level-complete screen, logs analytics, notifies the
 * player and adds gold. Skipped or failed ads only log.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;

namespace Assets.Scripts
{
	public class Ads
	{

        /// <summary>
        /// Set true only when a finished ad pays out while the level-complete screen exists;
        /// nothing here resets it.
        /// </summary>
        public static bool RewardReceived = false;
        public const int DebugRewardGold = 100;

        public static long RewardForAd;

		// Identifier for the rewarded video ad zone in Unity Ads (to get to <see cref="Advertisement.Show(zoneId, showOptions)"/> which shows any of the random ads).
		private const string RewardedVideoZoneId = "rewardedVideo";


		public static bool CanShowVideoAd()
		{

			// Both conditions must hold, so a ready ad with a zero or negative reward is not
			// offered.
			return VideoAdReady () && RewardForAd > 0;

		}

        private static bool VideoAdReady()
		{
			return Advertisement.IsReady(RewardedVideoZoneId);
		}

		public static void ShowVideoAd()
		{
			if (VideoAdReady()) {
				
				ShowOptions options = new ShowOptions();
				options.resultCallback = HandleShowResult;

				Advertisement.Show(RewardedVideoZoneId, options);
                    
				DebugLogger.Log ("Video ad started.");

			} else {

				// An ad that is not ready is treated as a lost connection, so the player sees the
				// no-internet dialog.
				Main.ShowDialogNoInternet();

				DebugLogger.Log ("Showing video ad failed: ad not ready.");
			}
		}

		private static void HandleShowResult(ShowResult result)
		{
			switch (result) {

			case ShowResult.Finished:
					
				// RewardForAd is read when the callback fires, not when the ad started, so a
				// change in between alters the payout.
				long reward = RewardForAd;

				if (reward > 0) {

                        // Remove watch ad button and remove watch ad button event
                        if (Main.GuiCompleteLevel != null)
                        {
                            Main.GuiCompleteLevel.transform.FindChild("Watch_Ad").gameObject.SetActive(false);
                            Main.GuiCompleteLevel.transform.FindChild("Ad_Reward").FindChild("Count").GetComponent<TextMesh>().text = Localization.GetSeparatedNumberLong(reward, true);
                            Main.GuiCompleteLevel.transform.FindChild("Ad_Reward").gameObject.SetActive(true);

                            // Children with a button action are dropped from Main.GuiButtons, so
                            // the hidden button no longer takes clicks.
                            foreach (Transform child in Main.GuiCompleteLevel.transform.FindChild("Watch_Ad"))
                            {
                                if (child.GetComponent<GuiSprite>() != null && child.GetComponent<GuiSprite>().ButtonAction != GuiSprite.ButtonActions.None)
                                {
                                    Main.GuiButtons.Remove(child.gameObject);
                                }
                            }

                            RewardReceived = true;
                        }
                           
					GameAnalytics.WatchAd (reward);
					DebugLogger.Log ("The ad was successfully shown. Reward = " + reward);

					// The "[0]" placeholder in the localized text becomes the formatted reward,
					// then the text is wrapped with a width of 23.
					Main.ShowNotification (Localization.AddLineBreaks (Localization.GetLocalizedText ("#ingame_notification_gold_doubled").Replace ("[0]", Localization.GetSeparatedNumberLong (reward, true)), 23), "bank_iapgold100");
					Main.ChangeGold (reward, false, true);

                        if (Main.GuiCompleteLevel != null)
                        {
                            Main.HighlightUpgradesButton(Upgrades.AtLeastOneUpgradeBuyable());
                        }
				}

				break;

			case ShowResult.Skipped:

				DebugLogger.Log("The ad was skipped before reaching the end.");

				break;

			case ShowResult.Failed:

				DebugLogger.LogError("The ad failed to be shown.");

				break;

			}
		}

	}
}
