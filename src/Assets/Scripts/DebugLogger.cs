/*
 * Runs an on-screen debug console built from the "GUI/Debug_Console" prefab, with all state kept
 * in static fields so other code can log without holding a reference. CreateConsole sets
 * UseConsole and spawns or re-activates the prefab, and that instance's Start stores its transform
 * in _transform and draws any buffered log text. Log and LogError prepend entries to a single
 * string, trim it and redraw, and also forward to Unity's log when Main.InEditor() is true.
 * CatchCap, Update and ReleaseCap form a drag sequence that moves the window with the main tap,
 * and HideWindow toggles the window body and the hide button's look.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts
{
    public class DebugLogger : MonoBehaviour
    {
        /// <summary>
        /// RefreshLogWindow appends a newline after each of the first 30 wrapped lines and stops
        /// after the 31st, so at most 31 lines are shown.
        /// </summary>
        private const int LogLinesNumber = 30;
        /// <summary>
        /// Cap on LogText in characters; newest entries are at the front, so trimming to this
        /// length drops the oldest text.
        /// </summary>
        private const int LogMaxLength = 1800;

        public static bool UseConsole;
        /// <summary>
        /// Holds every entry in newest-first order, each followed by a blank line.
        /// </summary>
        private static string LogText = string.Empty;

        /// <summary>
        /// Shared by every static method, so a single live console instance is assumed; it stays
        /// null until the prefab's Start runs, and every static method that reads its children
        /// needs it set.
        /// </summary>
        private static Transform _transform;

        public static bool CapCatched;
        /// <summary>
        /// Offset between the tap and the window position at grab time, in the same width-relative
        /// units as GuiSpriteParent.XByWidth.
        /// </summary>
        public static Vector2 ShiftFromTap;

        void Start()
        {
            // Set before RefreshLogWindow, which does nothing while _transform is null.
            _transform = transform;

            // Shows any text logged while the console was enabled but before this instance
            // existed.
            RefreshLogWindow();

            if (DebugLogger.UseConsole)
            {
                _transform.FindChild("Window").gameObject.SetActive(true);
                _transform.FindChild("Button_Hide").gameObject.SetActive(true);
            }
        }

        void Update()
        {
            MovingConsole();
        }

        /// <summary>
        /// Replaces the whole Log text with this value instead of adding to LogText, so the next
        /// Log or LogError call redraws the buffer over it; when the console is off it only creates
        /// the console and the value is not shown.
        /// </summary>
        public static void ShowText(object text)
        {
            if (UseConsole)
            {
                if (_transform != null)
                {
                    var consoleText = text.ToString();
                    _transform.FindChild("Window").FindChild("Text").FindChild("Log").GetComponent<TextMesh>().text = consoleText;
                }
            }
            else
            {
                CreateConsole();
            }

        }

        public static void ShowVariables(params object[] variables)
        {
            if (UseConsole)
            {
                if (_transform != null)
                {
                    // Each value is followed by ";  ", so (3, "a") gives "3;  a;  ".
                    var joinedVariables = variables.Aggregate(string.Empty, (current, variable) => current + (variable + ";  "));
                    _transform.FindChild("Window").FindChild("Text").FindChild("Log").GetComponent<TextMesh>().text = joinedVariables;
                }
            }
            else
            {
                CreateConsole();
            }

        }

        private void MovingConsole()
        {
            if (UseConsole && CapCatched)
            {
                // Both axes are divided by the screen width, matching the width-relative XByWidth
                // and YByWidth values set below.
                var x = Main.MainTapPosition().x / Screen.width - ShiftFromTap.x;
                var y = Main.MainTapPosition().y / Screen.width - ShiftFromTap.y;

                GetComponent<GuiSpriteParent>().XByWidth = x;
                GetComponent<GuiSpriteParent>().ColliderXByWidth = x;
                GetComponent<GuiSpriteParent>().YByWidth = y;
                GetComponent<GuiSpriteParent>().ColliderYByWidth = y;
            }
        }

        public static void CatchCap()
        {
            if (UseConsole)
            {
                CapCatched = true;
                Main.ScrollingNow = false;
                // Example: a tap at x 540 on a 1080-wide screen gives 0.5; with XByWidth 0.3 the
                // shift is 0.2, so a later tap at x 648 (0.6) puts the window at 0.4 and the grab
                // point stays under the finger.
                ShiftFromTap = Main.MainTapPosition() / Screen.width - new Vector2(_transform.GetComponent<GuiSpriteParent>().XByWidth, _transform.GetComponent<GuiSpriteParent>().YByWidth);
            }
        }

        public static void ReleaseCap()
        {
            if (UseConsole)
            {
                CapCatched = false;
            }
        }


        private static bool windowHidden = false;
        public static void HideWindow()
        {
            if (UseConsole)
            {
                Color white = new Color(1F, 1F, 1F, 1F);
                Color gray = new Color(0.75F, 0.75F, 0.75F, 1F);
                Color whiteTransparent = new Color(1F, 1F, 1F, 0.5F);
                Color grayTransparent = new Color(0.75F, 0.75F, 0.75F, 0.5F);

                // Each call flips the state, so the same button both hides and shows the window.
                windowHidden = !windowHidden;
                if (windowHidden)
                {
                    _transform.FindChild("Window").gameObject.SetActive(false);
                    _transform.FindChild("Button_Hide").FindChild("Borders").GetComponent<tk2dSlicedSprite>().color = grayTransparent;
                    _transform.FindChild("Button_Hide").FindChild("Borders").GetComponent<GuiSprite>().ButtonColorFocused = whiteTransparent;
                    _transform.FindChild("Button_Hide").FindChild("Borders").GetComponent<GuiSprite>().ButtonColorUnfocused = grayTransparent;
                    _transform.FindChild("Button_Hide").FindChild("Button").GetComponent<tk2dTiledSprite>().color = grayTransparent;
                    _transform.FindChild("Button_Hide").FindChild("Button").GetComponent<GuiSprite>().ButtonColorFocused = whiteTransparent;
                    _transform.FindChild("Button_Hide").FindChild("Button").GetComponent<GuiSprite>().ButtonColorUnfocused = grayTransparent;
                    // Taking the Cap out of Main.GuiButtons while hidden stops it being handled as
                    // a button; the else branch registers it again through
                    // GuiSprite.RememberAsButton.
                    Main.GuiButtons.Remove(_transform.FindChild("Window").FindChild("Cap").gameObject);
                }
                else
                {
                    _transform.FindChild("Window").gameObject.SetActive(true);
                    _transform.FindChild("Button_Hide").FindChild("Borders").GetComponent<tk2dSlicedSprite>().color = gray;
                    _transform.FindChild("Button_Hide").FindChild("Borders").GetComponent<GuiSprite>().ButtonColorFocused = white;
                    _transform.FindChild("Button_Hide").FindChild("Borders").GetComponent<GuiSprite>().ButtonColorUnfocused = gray;
                    _transform.FindChild("Button_Hide").FindChild("Button").GetComponent<tk2dTiledSprite>().color = gray;
                    _transform.FindChild("Button_Hide").FindChild("Button").GetComponent<GuiSprite>().ButtonColorFocused = white;
                    _transform.FindChild("Button_Hide").FindChild("Button").GetComponent<GuiSprite>().ButtonColorUnfocused = gray;
                    GuiSprite.RememberAsButton(_transform.FindChild("Window").FindChild("Cap").gameObject);
                }
            }
        }

        public static bool LogMode = true;

        public static void SwitchMode()
        {
            LogMode = !LogMode;
        }

        public static void Log(object text)
        {
            if (UseConsole)
            {
                // Newest entry goes first; nothing is buffered while the console is off, so
                // entries logged then never appear later.
                LogText = "> " + text + "\n\n" + LogText;
                if (LogText.Length > LogMaxLength)
                {
                    LogText = LogText.Remove(LogMaxLength);
                }
                RefreshLogWindow();
            }
            // The editor log call runs whether or not the console is in use.
            if (Main.InEditor())
            {
                Debug.Log(text);
            }
        }

        public static void LogError(object text)
        {
            if (UseConsole)
            {
                LogText = "> ERROR: " + text + "\n\n" + LogText;
                if (LogText.Length > LogMaxLength)
                {
                    LogText = LogText.Remove(LogMaxLength);
                }
                RefreshLogWindow();
            }
            if (Main.InEditor())
            {
                Debug.LogError(text);
            }
        }

        private static void RefreshLogWindow()
        {
            if (UseConsole && _transform != null)
            {
                // The text with line breaks added by Localization.AddLineBreaks (argument 55) is
                // split on newlines and only its first lines are rebuilt for display.
                var lines = Localization.AddLineBreaks(LogText, 55);
                var strings = lines.Split('\n');
                lines = string.Empty;
                for (var i = 0; i < strings.Length; i++)
                {
                    lines += strings[i];
                    if (i < LogLinesNumber)
                    {
                        lines += "\n";
                    }
                    else
                    {
                        break;
                    }
                }
                _transform.FindChild("Window").FindChild("Text").FindChild("Log").GetComponent<TextMesh>().text = lines;
            }
        }

        /// <summary>
        /// UseConsole is set before the prefab is spawned so that its Start draws the log and
        /// activates Window and Button_Hide.
        /// </summary>
        public static void CreateConsole()
        {
            UseConsole = true;
            if (_transform == null)
            {
                Instantiate(Resources.Load("GUI/Debug_Console"));
            }
            else
            {
                // RemoveConsole only deactivates the object and keeps _transform, so this branch
                // brings back the same instance and its windowHidden state.
                _transform.gameObject.SetActive(true);
            }
        }

        public static void RemoveConsole()
        {
            UseConsole = false;
            if (_transform != null)
            {
                _transform.gameObject.SetActive(false);
            }
        }
    }
}
