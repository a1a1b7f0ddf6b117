/*
 * Decides when to ask the player for a rating and shows or closes the rate window. It also opens a
 * store page, a website or a feedback email. A per-frame call to WaitToShowRateGameWindow runs a
 * short delay on the main menu's levels tab, then TryToRequestReview checks the saved rated state
 * against unlocked levels. At most two requests are ever made. Each request saves its state change
 * to disk before the window appears. Links, names and messages come from localized text keys built
 * from the detected store.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class Reviews : MonoBehaviour
    {
        private const int LevelNumberFirstRequest = 7; //after this level the request is shown
        private const int LevelNumberLastRequest = 19; //after this level the request is shown for second and last time

        //delay before showing rate the game window in main menu
        private const float ShowWindowMaxTime = 0.25f;
        /// <summary>
        /// Shared timer for the menu delay. It is reset whenever the levels tab is not the current
        /// screen.
        /// </summary>
        private static float ShowWindowCurrentTime = 0f;

        public enum GameRatedState
        {
            NotRated, //default game rated state
            FirstRequestRefused, //player has clicked "No, thanks", but we have last request time left
            AllRequestsRefused, //player has refused twice - stop asking
            Rated, //player try to rate - stop asking
        }

        public enum TypeOfStore
        {
            None,
            GooglePlay,
            AppStore,
        }

        public static void WaitToShowRateGameWindow()
        {
            if (Main.GameState == Main.GameStates.MainMenu && Main.MainMenuTab == Main.MainMenuTabs.Levels && !Main.SelectLevelWindowActive)
            {
                if (ShowWindowCurrentTime < ShowWindowMaxTime)
                {
                    ShowWindowCurrentTime += Time.unscaledDeltaTime;
                    // The timer is clamped at the maximum and stays there, so TryToRequestReview
                    // runs once per visit to the levels tab, not every frame.
                    if (ShowWindowCurrentTime >= ShowWindowMaxTime)
                    {
                        ShowWindowCurrentTime = ShowWindowMaxTime;

                        //main check logic
                        Reviews.TryToRequestReview();
                    }
                }
            }
            else
            {
                ShowWindowCurrentTime = 0f;
            }
        }

        public static TypeOfStore GetCurrentStoreType()
        {
            // Every platform other than Android and iPhone, such as web or standalone, maps to
            // None.
            if (Application.platform == RuntimePlatform.Android)
            {
                return TypeOfStore.GooglePlay;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return TypeOfStore.AppStore;
            }

            return TypeOfStore.None;
        }

        //returns the localized name of a current app store
        public static string CurrentStoreName()
        {
            TypeOfStore storeType = GetCurrentStoreType();

            // The key is built from the lowercased enum name. For example, GooglePlay gives
            // "#store_name_googleplay".
            string theNameStore = Localization.GetLocalizedText("#store_name_" + storeType.ToString().ToLower());

            return theNameStore;
        }

        public static void OpenSettingsReviewWindow()
        {
            TypeOfStore storeType = GetCurrentStoreType();

            GameAnalytics.LeaveReview(GameAnalytics.LeaveReviewType.SettingsWindowOpen, CurrentStoreName());

            // With no store, the dialog offers the developers' email in place of a store link.
            if (storeType == TypeOfStore.None)
            { //no store found
                Main.ShowDialogWindow(GuiSprite.ButtonActions.SettingsReviewWindowEmail, GuiSprite.ButtonActions.DialogNo,
                                      Localization.GetLocalizedText("#settings_review_window_email").Replace("[0]", Localization.GetLocalizedText("#developers_email") ) );
            }
            else
            { //store found
                Main.ShowDialogWindow(GuiSprite.ButtonActions.SettingsReviewWindowStore, GuiSprite.ButtonActions.DialogNo,
                                      Localization.GetLocalizedText("#settings_review_window_store").Replace("[0]", CurrentStoreName() ) );
            }
        }

        public static void GoToWebsite()
        {
            // The state is marked Rated and saved before the page opens, so no further review
            // requests appear.
            Save.GameRatedState = GameRatedState.Rated;
            Save.WriteOnDisk();

            string url = Localization.GetLocalizedText("#game_website");
            if (!Main.WebBuild() )
            {
                Application.OpenURL(url);
            }
            else
            {
                // Backslashes are escaped first, so the backslashes added for quotes are not
                // doubled. This lets the URL sit inside a single-quoted JavaScript string.
                string escapedUrl = url.Replace("\\", "\\\\").Replace("'", "\\'");
                Application.ExternalEval("window.open('" + escapedUrl + "','_blank')");
            }
        }

        public static void GoToApplicationInStore()
        {
            TypeOfStore storeType = GetCurrentStoreType();

            Save.GameRatedState = GameRatedState.Rated;
            Save.WriteOnDisk();

            if (storeType != TypeOfStore.None)
            {
                Application.OpenURL(Localization.GetLocalizedText("#store_link_game_" + storeType.ToString().ToLower()) );
            }
            else
            {
                DebugLogger.LogError("Can't find such store to leave feedback");
            }
        }

        //send feedback e-mail through the default mail app
        public static void SendFeedbackEmail()
        {
            string to = Localization.GetLocalizedText("#developers_email");
            // The subject and body are URI-escaped because they travel as query parameters of the
            // mailto link.
            string subject = System.Uri.EscapeDataString(Localization.GetLocalizedText("#feedback_email_title").Replace("[0]", Localization.GetLocalizedText("#game_name") ) );
            string body = System.Uri.EscapeDataString(Localization.GetLocalizedText("#feedback_email_text") );

            Application.OpenURL("mailto:" + to + 
                                "?subject=" + subject + 
                                "&body=" + body);
        }

        public static void TryToRequestReview()
        {
            //checking for requests
            if (Save.GameRatedState == GameRatedState.NotRated && Save.UnlockedLevels >= LevelNumberFirstRequest)
            { //first request
                // The state changes before the window is shown, so the first request counts as
                // refused by default. Store or website actions later overwrite it with Rated.
                Save.GameRatedState = GameRatedState.FirstRequestRefused;

                //save request for case of exit
                Save.WriteOnDisk();

                //different messages for each build type
                if (GetCurrentStoreType() != Reviews.TypeOfStore.None)
                { //Store
                    ShowRateGameWindow(Localization.GetLocalizedText("#review_request_store").Replace("[0]", Reviews.CurrentStoreName()));
                }
                else
                { //Web or standalone
                    ShowRateGameWindow(Localization.GetLocalizedText("#visit_site_request"));
                }
            }
            else if (Save.GameRatedState == GameRatedState.FirstRequestRefused && Save.UnlockedLevels >= LevelNumberLastRequest)
            { //second and last request
                // This is the last possible state change here. After it, neither branch matches,
                // so no further requests appear.
                Save.GameRatedState = GameRatedState.AllRequestsRefused;

                //save request for case of exit
                Save.WriteOnDisk();

                //different messages for each build type
                if (GetCurrentStoreType() != Reviews.TypeOfStore.None)
                { //Store
                    ShowRateGameWindow(Localization.GetLocalizedText("#review_request_store").Replace("[0]", Reviews.CurrentStoreName()) 
                            + "\n\n" + Localization.GetLocalizedText("#request_will_never_appear_again"));
                }
                else
                { //Web or standalone
                    ShowRateGameWindow(Localization.GetLocalizedText("#visit_site_request") 
                            + "\n\n" + Localization.GetLocalizedText("#request_will_never_appear_again"));
                }

            }
        }

        public static void ShowRateGameWindow(string dialogText)
        {
            // The dialog appearance is reported to analytics with the store name, which may be the
            // localized name for None.
            GameAnalytics.LeaveReview(GameAnalytics.LeaveReviewType.DialogAppear, CurrentStoreName());

            Main.StopTap();
            // Other buttons stay blocked while the dialog is open. CloseRateGameWindow unblocks
            // them.
            Main.BlockAllButtons();
            
            Main.GuiRateGameWindow = Instantiate(Resources.Load("GUI/GUI_Rate_Game_Window")) as GameObject;

            // The text is wrapped by adding line breaks at a width of 30.
            Main.GuiRateGameWindow.transform.Find("Window/Text").GetComponent<TextMesh>().text = Localization.AddLineBreaks(dialogText, 30);

            Main.GuiRateGameWindow.SetActive(true);
        }

        public static void CloseRateGameWindow()
        {
            Main.StopTap();
            Main.UnblockAllButtons();
            
            //buttons "Ok" and "Rate" are not in a GuiButtons list
            foreach (Transform backgroundAndWindow in Main.GuiRateGameWindow.transform)
            {
                // Searches two levels deep: the direct children, which are the background and the
                // window, and then their children.
                foreach (Transform guiSprite in backgroundAndWindow)
                {
                    //is gui sprite
                    if (guiSprite.GetComponent<GuiSprite>() != null)
                    {
                        // Only sprites with a button action are removed from Main.GuiButtons, so
                        // they do not stay listed after the window is destroyed.
                        if (guiSprite.GetComponent<GuiSprite>().ButtonAction != GuiSprite.ButtonActions.None)
                        { //"Ok" and "Rate" button removed from buttons list
                            Main.GuiButtons.Remove(guiSprite.gameObject);
                        }
                    }
                }
            }

            Destroy(Main.GuiRateGameWindow);
        }
    }
}
