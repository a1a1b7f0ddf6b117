/*
 * Builds the in-game bank screen, grants one-time share rewards and highlights the best offer for
 * a gold shortfall. GenerateBank sorts the available elements into three segments: unshared social
 * offers, gold purchases and already-shared confirmations. It instantiates one prefab per element,
 * stacks them downward by fixed y steps, wires actions, icons and texts through three lookup
 * switches, and sets the scroll limit from the final y. OpeningFacebook and OpeningTwitter are
 * coroutines that grant a share reward, persist the shared flag, open the share page and then
 * close and reopen the Bank tab. HighlightBestIap relies on Main.GuiBank already being built by
 * GenerateBank, because it finds elements by the names GenerateBank gave them.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace Assets.Scripts
{
    public class Bank : MonoBehaviour
    {
        /// <summary>
        /// Index 0 is the base gold and index 1 the bonus gold. The sum is what the share
        /// coroutines grant and what HighlightBestIap compares, while GenerateBank shows the bonus
        /// as a separate line only when it is above zero.
        /// </summary>
        public static readonly long[] RewardShareFacebook = {5000, 0};
        public static readonly long[] RewardShareTwitter = {5000, 0};
        public static readonly long[] RewardGold1 = {100000, 0};
        public static readonly long[] RewardGold2 = {200000, 0};
        /// <summary>
        /// For example, this purchase totals 600000 gold: 500000 base plus 100000 bonus.
        /// </summary>
        public static readonly long[] RewardGold5 = {500000, 100000};
        public static readonly long[] RewardGold10 = {1000000, 350000};
        public static readonly long[] RewardGold25 = {2500000, 1250000};
        public static readonly long[] RewardGold50 = {5000000, 3000000};
        public static readonly long[] RewardGold100 = {10000000, 7500000};

        /// <summary>
        /// Name of the child of GUI_Bank that holds every segment object; both GenerateBank and
        /// HighlightBestIap look it up.
        /// </summary>
        private const string NameBankSegments = "Segments";
        /// <summary>
        /// Length of the segment array; the three segment numbers below index into it, and that
        /// index order is the top-to-bottom order on screen.
        /// </summary>
        private const int MaxSegments = 3;

        private const int ShareSegmentNumber = 0;
        private const int IapsSegmentNumber = 1;
        private const int ShareFreeSegmentNumber = 2;

        /// <summary>
        /// Both steps are negative so the list grows downward: each element adds -0.16 and each
        /// non-empty segment adds -0.055 after its elements.
        /// </summary>
        private const float SegmentsInterval = -0.055f;
        private const float ElementsInterval = -0.16f;

        /// <summary>
        /// Added in SetBankHighlighting so the highlighted element ends up lower than the top edge
        /// of the view, not flush with it.
        /// </summary>
        private const float HighlightingScrollingShift = -0.85f;

        private const bool ShowShareFacebook = true;
        private const bool ShowShareTwitter = true;

        private const bool ShowIapGold1 = false;
        private const bool ShowIapGold2 = true;
        private const bool ShowIapGold5 = true;
        private const bool ShowIapGold10 = true;
        private const bool ShowIapGold25 = true;
        private const bool ShowIapGold50 = false;
        private const bool ShowIapGold100 = true;

        private const bool ShowRestorePurchases = false;

        /// <summary>
        /// Each element's name becomes its GameObject name and, lowercased after "bank_", its icon
        /// sprite name, so renaming a member changes both lookups; None marks "nothing chosen" in
        /// HighlightBestIap.
        /// </summary>
        private enum BankElement
        {
            None = 0,

            ShareFacebook = 10,
            ShareFreeFacebook = 11,

            ShareTwitter = 20,
            ShareFreeTwitter = 21,

            IapGold1 = 30,
            IapGold2 = 40,
            IapGold5 = 50,
            IapGold10 = 60,
            IapGold25 = 70,
            IapGold50 = 80,
            IapGold100 = 90,

            RestorePurchases = 100
        } ;

        /********** GENERATE BANK SEGMENTS ***********/

        public static void GenerateBank()
        {
            // Availability is read once up front, so all segments see the same answers.
            var shareAvailible = ShareAvailible();
            var iapsAvailible = IapsAvailible();
            var restoreAvailible = RestorePurchasesAvailible();

            var bankSegments = new List<BankElement>[MaxSegments];
            for (var i = 0; i < bankSegments.Length; i++)
            {
                bankSegments[i] = new List<BankElement>();
                if (i == ShareSegmentNumber)
                {
                    if (shareAvailible)
                    {
                        // A flag of 0 means not shared yet, and OpeningFacebook/OpeningTwitter set
                        // it to 1 after rewarding; a value other than 0 or 1 puts the network in
                        // neither segment.
                        if (Save.SharedFacebook == 0) bankSegments[i].Add(BankElement.ShareFacebook);
                        if (Save.SharedTwitter == 0) bankSegments[i].Add(BankElement.ShareTwitter);
                    }
                }
                else if (i == IapsSegmentNumber)
                {
                    if (iapsAvailible)
                    {
                        // Insertion order is the on-screen order, largest pack first; Gold1 and
                        // Gold50 are never added here.
                        bankSegments[i].Add(BankElement.IapGold100);
                        bankSegments[i].Add(BankElement.IapGold25);
                        bankSegments[i].Add(BankElement.IapGold10);
                        bankSegments[i].Add(BankElement.IapGold5);
                        bankSegments[i].Add(BankElement.IapGold2);
                    }
                }
                else if (i == ShareFreeSegmentNumber)
                {
                    if (shareAvailible)
                    {
                        // Networks already shared and rewarded move to the last segment, where
                        // they show the reward-received text instead of an amount.
                        if (Save.SharedFacebook == 1) bankSegments[i].Add(BankElement.ShareFreeFacebook);
                        if (Save.SharedTwitter == 1) bankSegments[i].Add(BankElement.ShareFreeTwitter);
                    }
                }
            }

            // The root instance is kept in Main.GuiBank; HighlightBestIap and SetBankHighlighting
            // read it later.
            Main.GuiBank = Instantiate(Resources.Load("GUI/Bank/GUI_Bank")) as GameObject;

            // Running offset shared across all segments, so each element's YByWidth is its
            // position in the whole list, not within its own segment.
            var yPosition = 0f;
            for (var i = 0; i < bankSegments.Length; i++)
            {
                // An empty segment gets no object and adds no SegmentsInterval gap.
                if (bankSegments[i].Count <= 0) continue;

                var bankSegment = Instantiate(Resources.Load("GUI/Bank/GUI_Bank_Segment")) as GameObject;
                // Segment objects are named by their index, such as "1" for the purchase segment.
                bankSegment.name = i.ToString();
                bankSegment.transform.parent = Main.GuiBank.transform.FindChild(NameBankSegments);

                for (var j = 0; j < bankSegments[i].Count; j++)
                {
                    var bankElement = bankSegments[i][j];
                    if (bankElement == BankElement.IapGold100 || bankElement == BankElement.IapGold50 ||
                        bankElement == BankElement.IapGold25 || bankElement == BankElement.IapGold10 ||
                        bankElement == BankElement.IapGold5 || bankElement == BankElement.IapGold2 ||
                        bankElement == BankElement.IapGold1)
                    {
                        var bankIap = Instantiate(Resources.Load("GUI/Bank/GUI_Bank_Iap")) as GameObject;
                        // HighlightBestIap later finds this object by this exact name.
                        bankIap.name = bankElement.ToString();
                        bankIap.transform.parent = bankSegment.transform;

                        // The visual and the collider offsets get the same value so the clickable
                        // area moves with the sprite.
                        bankIap.GetComponent<GuiSpriteParent>().YByWidth = yPosition;
                        bankIap.GetComponent<GuiSpriteParent>().ColliderYByWidth = yPosition;

                        var buttonAction = GetButtonActionForBankElement(bankElement);

                        // The inner Button and the Borders sprite both get the action, so tapping
                        // either one triggers the purchase.
                        bankIap.transform.FindChild("Button").FindChild("Button").GetComponent<GuiSprite>().ButtonAction =
                            buttonAction;
                        bankIap.transform.FindChild("Button")
                            .FindChild("Borders")
                            .GetComponent<GuiSprite>()
                            .ButtonAction = buttonAction;

                        // For example, IapGold10 loads the sprite "bank_iapgold10".
                        bankIap.transform.FindChild("Icon")
                            .GetComponent<tk2dSprite>()
                            .SetSprite("bank_" + bankElement.ToString().ToLower());

                        // The purchase type is handed to the IapTextRefresh on the button text,
                        // which ties that label to this pack.
                        bankIap.transform.FindChild("Button")
                            .FindChild("Text")
                            .GetComponent<TextMesh>()
                            .GetComponent<IapTextRefresh>()
                            .Iap = GetIapType(bankElement);

                        var reward = GetRewardForBankElement(bankElement);

                        // With a bonus, the base goes on the Up line and the bonus text on the
                        // Down line; IapGold10 shows 1000000 and a bonus of 350000. IapGold2 has a
                        // bonus of 0, so only the Mid line is set.
                        if (reward[1] > 0)
                        {
                            bankIap.transform.FindChild("Text")
                                .FindChild("Up")
                                .GetComponent<TextMesh>()
                                .text = Localization.GetSeparatedNumberLong(reward[0], true);
                            bankIap.transform.FindChild("Text")
                                .FindChild("Down")
                                .GetComponent<TextMesh>()
                                .text = Localization.GetLocalizedText("#bank_bonus_iap_gold")
                                    .Replace("[0]",
                                        Localization.GetSeparatedNumberLong(reward[1], true));
                        }
                        else
                        {
                            bankIap.transform.FindChild("Text")
                                .FindChild("Mid")
                                .GetComponent<TextMesh>()
                                .text = Localization.GetSeparatedNumberLong(reward[0], true);
                        }
                    }
                    else if (bankElement == BankElement.RestorePurchases)
                    {
                        // Placed like the other element kinds, but it gets no button action, icon
                        // or text here.
                        var bankRestorePurchases =
                            Instantiate(Resources.Load("GUI/Bank/GUI_Bank_Restore_Purchases")) as GameObject;
                        bankRestorePurchases.name = bankElement.ToString();
                        bankRestorePurchases.transform.parent = bankSegment.transform;

                        bankRestorePurchases.GetComponent<GuiSpriteParent>().YByWidth = yPosition;
                        bankRestorePurchases.GetComponent<GuiSpriteParent>().ColliderYByWidth = yPosition;
                    }
                    else if (bankElement == BankElement.ShareFacebook || bankElement == BankElement.ShareTwitter)
                    {
                        var bankShare = Instantiate(Resources.Load("GUI/Bank/GUI_Bank_Share")) as GameObject;
                        bankShare.name = bankElement.ToString();
                        bankShare.transform.parent = bankSegment.transform;

                        bankShare.GetComponent<GuiSpriteParent>().YByWidth = yPosition;
                        bankShare.GetComponent<GuiSpriteParent>().ColliderYByWidth = yPosition;

                        var buttonAction = GetButtonActionForBankElement(bankElement);

                        bankShare.transform.FindChild("Button")
                            .FindChild("Button")
                            .GetComponent<GuiSprite>()
                            .ButtonAction = buttonAction;
                        bankShare.transform.FindChild("Button")
                            .FindChild("Borders")
                            .GetComponent<GuiSprite>()
                            .ButtonAction =
                            buttonAction;

                        bankShare.transform.FindChild("Icon")
                            .GetComponent<tk2dSprite>()
                            .SetSprite("bank_" + bankElement.ToString().ToLower());

                        bankShare.transform.FindChild("Button")
                            .FindChild("Text")
                            .GetComponent<TextMesh>()
                            .text = Localization.GetLocalizedText("#bank_social_tell_about_game");

                        // Only the base amount is shown for shares; both share rewards have a
                        // bonus of 0.
                        var reward = GetRewardForBankElement(bankElement);

                        bankShare.transform.FindChild("Text")
                            .FindChild("Mid")
                            .GetComponent<TextMesh>()
                            .text = Localization.GetSeparatedNumberLong(reward[0], true);
                    }
                    else if (bankElement == BankElement.ShareFreeFacebook ||
                             bankElement == BankElement.ShareFreeTwitter)
                    {
                        var bankShareFree = Instantiate(Resources.Load("GUI/Bank/GUI_Bank_Share_Free")) as GameObject;
                        bankShareFree.name = bankElement.ToString();
                        bankShareFree.transform.parent = bankSegment.transform;

                        bankShareFree.GetComponent<GuiSpriteParent>().YByWidth = yPosition;
                        bankShareFree.GetComponent<GuiSpriteParent>().ColliderYByWidth = yPosition;

                        var buttonAction = GetButtonActionForBankElement(bankElement);

                        bankShareFree.transform.FindChild("Button")
                            .FindChild("Button")
                            .GetComponent<GuiSprite>()
                            .ButtonAction = buttonAction;
                        bankShareFree.transform.FindChild("Button")
                            .FindChild("Borders")
                            .GetComponent<GuiSprite>()
                            .ButtonAction =
                            buttonAction;

                        bankShareFree.transform.FindChild("Icon")
                            .GetComponent<tk2dSprite>()
                            .SetSprite("bank_" + bankElement.ToString().ToLower());

                        bankShareFree.transform.FindChild("Button")
                            .FindChild("Text")
                            .GetComponent<TextMesh>()
                            .text = Localization.GetLocalizedText("#bank_social_tell_about_game");

                        // The reward-received text is wrapped by Localization.AddLineBreaks with
                        // 14 as its argument, in place of an amount.
                        bankShareFree.transform.FindChild("Text")
                            .FindChild("Mid")
                            .GetComponent<TextMesh>()
                            .text = Localization.AddLineBreaks(Localization.GetLocalizedText("#bank_reward_received"), 14);
                    }
                    // Advances after every element, whichever branch built it.
                    yPosition += ElementsInterval;
                }
                yPosition += SegmentsInterval;
            }

            // The final offset plus the screen height-to-width ratio, minus 0.32, gives the lowest
            // scroll position. For example, 2 shares and 5 packs give 7×-0.16 + 2×-0.055 = -1.23,
            // and on a 1920×1080 landscape screen -1.23 + 0.5625 - 0.32 = -0.9875. The cast
            // applies to Screen.height first, so the ratio uses float division.
            var maxScrolling = yPosition + (float) Screen.height/Screen.width - 0.32f;
            // When the content fits on screen the value would be positive; clamping to 0 leaves no
            // scrolling room.
            if (maxScrolling > 0) maxScrolling = 0f;
            Main.GuiBank.GetComponent<GuiScroll>().ScrollingMinPosition.y = maxScrolling;
        }

        /// <summary>
        /// Returns the shared static arrays themselves, so a caller that writes into them changes
        /// the rewards everywhere. ShareFree, RestorePurchases and None get a new {-1, 0} array.
        /// </summary>
        private static long[] GetRewardForBankElement(BankElement bankElement)
        {
            switch (bankElement)
            {
                case BankElement.ShareFacebook:
                    return RewardShareFacebook;
                case BankElement.ShareTwitter:
                    return RewardShareTwitter;
                case BankElement.IapGold100:
                    return RewardGold100;
                case BankElement.IapGold50:
                    return RewardGold50;
                case BankElement.IapGold25:
                    return RewardGold25;
                case BankElement.IapGold10:
                    return RewardGold10;
                case BankElement.IapGold5:
                    return RewardGold5;
                case BankElement.IapGold2:
                    return RewardGold2;
                case BankElement.IapGold1:
                    return RewardGold1;
                default:
                    return new long[] {-1, 0};
            }
        }

        /// <summary>
        /// Non-purchase elements fall back to gold1; GenerateBank only calls this for purchase
        /// elements.
        /// </summary>
        private static IapPurchaser.IapPurchaseType GetIapType(BankElement bankElement)
        {
            switch (bankElement)
            {
                case BankElement.IapGold100:
                    return IapPurchaser.IapPurchaseType.gold100;
                case BankElement.IapGold50:
                    return IapPurchaser.IapPurchaseType.gold50;
                case BankElement.IapGold25:
                    return IapPurchaser.IapPurchaseType.gold25;
                case BankElement.IapGold10:
                    return IapPurchaser.IapPurchaseType.gold10;
                case BankElement.IapGold5:
                    return IapPurchaser.IapPurchaseType.gold5;
                case BankElement.IapGold2:
                    return IapPurchaser.IapPurchaseType.gold2;
                case BankElement.IapGold1:
                    return IapPurchaser.IapPurchaseType.gold1;
                default:
                    return IapPurchaser.IapPurchaseType.gold1;
            }
        }

        /// <summary>
        /// None and RestorePurchases get EmptyButton.
        /// </summary>
        private static GuiSprite.ButtonActions GetButtonActionForBankElement(BankElement bankElement)
        {
            switch (bankElement)
            {
                case BankElement.ShareFacebook:
                    return GuiSprite.ButtonActions.ShareFacebook;
                case BankElement.ShareTwitter:
                    return GuiSprite.ButtonActions.ShareTwitter;
                case BankElement.ShareFreeFacebook:
                    return GuiSprite.ButtonActions.ShareFreeFacebook;
                case BankElement.ShareFreeTwitter:
                    return GuiSprite.ButtonActions.ShareFreeTwitter;
                case BankElement.IapGold100:
                    return GuiSprite.ButtonActions.InAppPurchaseGold100;
                case BankElement.IapGold50:
                    return GuiSprite.ButtonActions.InAppPurchaseGold50;
                case BankElement.IapGold25:
                    return GuiSprite.ButtonActions.InAppPurchaseGold25;
                case BankElement.IapGold10:
                    return GuiSprite.ButtonActions.InAppPurchaseGold10;
                case BankElement.IapGold5:
                    return GuiSprite.ButtonActions.InAppPurchaseGold5;
                case BankElement.IapGold2:
                    return GuiSprite.ButtonActions.InAppPurchaseGold2;
                case BankElement.IapGold1:
                    return GuiSprite.ButtonActions.InAppPurchaseGold1;
                default:
                    return GuiSprite.ButtonActions.EmptyButton;
            }
        }


        /********** AVAILIBLE ***********/

        public static bool IapsAvailible()
        {
            // True in the Windows and macOS editors and on Android and iOS; false on every other
            // platform.
            var availible = false;
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
                availible = true;
            else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                availible = true;

            return availible;
        } 

        /// <summary>
        /// Sharing is offered on every platform.
        /// </summary>
        public static bool ShareAvailible()
        {
            return true;
        }

        public static bool RestorePurchasesAvailible()
        {
            // Restore is reported available only in the editors and on iOS.
            var availible = false;
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor ||
                Application.platform == RuntimePlatform.IPhonePlayer)
                availible = true;

            return availible;
        }
        

        /********** OPEN SOCIAL NETWORKS ***********/

        public static IEnumerator OpeningFacebook(bool rewarded)
        {
            // The reward is the base plus the bonus, 5000 with the current values, and it is
            // granted before the page opens.
            var addGold = RewardShareFacebook[0] + RewardShareFacebook[1];
            GameAnalytics.Sharing("Facebook", rewarded);
            if (rewarded)
            {
                Main.ChangeGold(addGold, false, false);
                // Setting the flag to 1 moves Facebook from the share segment to the free segment
                // the next time GenerateBank runs, and blocks it in HighlightBestIap.
                Save.SharedFacebook = 1;
                Save.WriteOnDisk();
            }
            var url = "https://www.facebook.com/sharer/sharer.php?u=" + Urls.FormatUrl(Urls.GameLandingPage);
            // Web builds open the share page in a new browser tab through JavaScript; other builds
            // use Application.OpenURL.
            if (!Main.WebBuild())
            {
                Application.OpenURL(url);
            }
            else
            {
                Application.ExternalEval("window.open('" + url + "','_blank')");
            }

            // Waits half a second before clearing Main.LeftApplication, showing the notice and
            // reopening the Bank tab.
            yield return new WaitForSeconds(0.5f);
            Main.LeftApplication = false;

            if (rewarded)
            {
                Main.ShowNotification(Localization.AddLineBreaks(Localization.GetLocalizedText("#ingame_notification_gold_received").Replace("[0]",
                        Localization.GetSeparatedNumberLong(addGold, true)), 23),
                    "bank_sharefacebook");
            }

            // Closing and then opening the Bank tab redisplays the bank after the shared flag has
            // changed.
            Main.CloseMainMenu();
            Main.OpenMainMenu(Main.MainMenuTabs.Bank, false, true);
        }

        public static IEnumerator OpeningTwitter(bool rewarded)
        {
            // Same reward rule as Facebook: 5000 + 0 with the current values, granted before any
            // page opens.
            var addGold = RewardShareTwitter[0] + RewardShareTwitter[1];
            GameAnalytics.Sharing("Twitter", rewarded);
            if (rewarded)
            {
                Main.ChangeGold(addGold, false, false);
                Save.SharedTwitter = 1;
                Save.WriteOnDisk();
            }
            // On non-web builds the Twitter app scheme is tried first, followed by a half-second
            // wait before Main.LeftApplication is checked.
            if (!Main.WebBuild())
            {
                try
                {
                    Application.OpenURL("twitter://post?message=" + Urls.FormatUrl(Localization.GetLocalizedText("#tell_about_game_twitter_post").Replace("[0]",
                        Urls.GameLandingPage)));
                }
                catch (Exception)
                {
                    DebugLogger.Log("No Twitter found!");
                    throw;
                }
                yield return new WaitForSeconds(0.5f);
            }

            // The web intent opens only if Main.LeftApplication is still false after the
            // app-scheme attempt; on web builds this check runs at once. If it is true, the flag
            // is just cleared.
            if (!Main.LeftApplication)
            {
                var url = "https://twitter.com/intent/tweet?text=" +
                          Urls.FormatUrl(Localization.GetLocalizedText("#tell_about_game_twitter_post")
                              .Replace("[0]", Urls.GameLandingPage));
                if (!Main.WebBuild())
                {
                    Application.OpenURL(url);
                }
                else
                {
                    Application.ExternalEval("window.open('" + url + "','_blank')");
                }
            }
            else
            {
                Main.LeftApplication = false;
            }

            // A second half-second wait comes before the flag is cleared again and the Bank tab is
            // reopened.
            yield return new WaitForSeconds(0.5f);

            Main.LeftApplication = false;
            if (rewarded)
            {
                Main.ShowNotification(Localization.AddLineBreaks(Localization.GetLocalizedText("#ingame_notification_gold_received").Replace("[0]",
                        Localization.GetSeparatedNumberLong(addGold, true)), 23),
                    "bank_sharetwitter");
            }

            Main.CloseMainMenu();
            Main.OpenMainMenu(Main.MainMenuTabs.Bank, false, true);
        }

        /// <summary>
        /// Candidates are checked in the order Facebook, Twitter, 100, 25, 10, 5, 2 packs. The
        /// first available one is always taken, and each later one replaces it if its base plus
        /// bonus covers neededGold, so the smallest covering candidate wins. For 800000 with shares
        /// used up, 100, 25 and 10 cover it, but 5 (600000) and 2 (200000) do not, so Gold10 is
        /// chosen. For 3000 with unused shares, the purchases come later and cover it, so Gold2
        /// wins.
        /// </summary>
        public static void HighlightBestIap(long neededGold)
        {
            var elementToHighlight = BankElement.None;

            if (ShareAvailible())
            {
                if (Save.SharedFacebook == 0)
                {
                    if (RewardShareFacebook[0] + RewardShareFacebook[1] >= neededGold || elementToHighlight == BankElement.None)
                        elementToHighlight = BankElement.ShareFacebook;
                }
                if (Save.SharedTwitter == 0)
                {
                    if (RewardShareTwitter[0] + RewardShareTwitter[1] >= neededGold ||
                        elementToHighlight == BankElement.None)
                        elementToHighlight = BankElement.ShareTwitter;
                }
            }
            if (IapsAvailible())
            {
                if (RewardGold100[0] + RewardGold100[1] >= neededGold || elementToHighlight == BankElement.None)
                    elementToHighlight = BankElement.IapGold100;
                if (RewardGold25[0] + RewardGold25[1] >= neededGold || elementToHighlight == BankElement.None)
                    elementToHighlight = BankElement.IapGold25;
                if (RewardGold10[0] + RewardGold10[1] >= neededGold || elementToHighlight == BankElement.None)
                    elementToHighlight = BankElement.IapGold10;
                if (RewardGold5[0] + RewardGold5[1] >= neededGold || elementToHighlight == BankElement.None)
                    elementToHighlight = BankElement.IapGold5;
                if (RewardGold2[0] + RewardGold2[1] >= neededGold || elementToHighlight == BankElement.None)
                    elementToHighlight = BankElement.IapGold2;
            }

            // None remains only when neither shares nor purchases are available.
            if (elementToHighlight == BankElement.None) return;

            // Searches each segment for a child named after the chosen element, highlights the
            // first match and stops.
            foreach (Transform bankSegment in Main.GuiBank.transform.Find(NameBankSegments))
            {
                var bankElement = bankSegment.Find(elementToHighlight.ToString());
                if (bankElement == null) continue;

                // The highlight object sits under the element's Back child.
                SetBankHighlighting(true, bankElement.FindChild("Back").FindChild("Highlight").gameObject);
                break;
            }
        }

        /// <summary>
        /// With turnOn, a null element returns at once and changes nothing. Otherwise the element
        /// is stored in Main.GuiBankHighlight, activated, and the list is scrolled toward it.
        /// Without turnOn, any stored highlight is hidden and cleared.
        /// </summary>
        public static void SetBankHighlighting(bool turnOn, GameObject newElement = null)
        {
            if (turnOn)
            {
                if (newElement == null) return;
                Main.GuiBankHighlight = newElement;

                Main.GuiBankHighlight.SetActive(true);

                var scroll = Main.GuiBank.GetComponent<GuiScroll>();

                // The Highlight object's grandparent is the element root whose YByWidth
                // GenerateBank set. Adding the aspect ratio and the -0.85 shift, then clamping to
                // the scroll range, gives the target. For example, -0.64 + 0.5625 - 0.85 = -0.9275
                // before clamping.
                var newScrollPosition = newElement.transform.parent.parent.GetComponent<GuiSpriteParent>().YByWidth +
                                        Screen.height/(float) Screen.width +
                                        HighlightingScrollingShift;
                if (newScrollPosition > scroll.ScrollingMaxPosition.y)
                    newScrollPosition = scroll.ScrollingMaxPosition.y;
                else if (newScrollPosition < scroll.ScrollingMinPosition.y)
                    newScrollPosition = scroll.ScrollingMinPosition.y;

                DebugLogger.Log("NewScrollingY: " + newScrollPosition);

                scroll.ScrollingPosition = new Vector2(0, newScrollPosition);
            }
            else if (Main.GuiBankHighlight != null)
            {
                Main.GuiBankHighlight.SetActive(false);
                Main.GuiBankHighlight = null;
            }
        }

    }
}
