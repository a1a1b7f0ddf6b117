/*
 * Positions and sizes a 2D Unity GUI element from screen-relative fractions every frame, and, when
 * given an action, makes it a button that tests taps against rectangles, changes its colour and
 * runs a game command. The position and size fields are multiplied by Screen.width or
 * Screen.height. An optional GuiSpriteParent on the parent and GuiScroll on the root add offsets.
 * GuiResize then converts the result to world space for whichever tk2d sprite, tiled sprite,
 * sliced sprite or TextMesh is found. Callers drive input through CheckForFocused, CheckForPressed
 * and CheckForPressedMobile. Update uses the focus state those calls leave behind to restore the
 * unfocused colour, and PressButton turns the ButtonAction into a call on Main, Bank, Player,
 * Reviews or the debug helpers.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using UnityEngine.Serialization;

namespace Assets.Scripts
{
    public class GuiSprite : MonoBehaviour 
    {
        /// <summary>
        /// Scale factor between tk2d units and world units. It turns a world-space size into a
        /// sprite scale (with TextureSize) or into tiled and sliced dimensions.
        /// </summary>
        private const float PixelsPerMeter = 15f;

        /// <summary>
        /// Element centre as fractions of the screen, with each axis summed from a width part and a
        /// height part. For example, XByWidth 0.5 with XByHeight 0 on a 1920x1080 screen gives x =
        /// 960 px. XByHeight 0.1 alone would give 108 px on any width. The FormerlySerializedAs
        /// attributes let Unity load values stored under the listed names.
        /// </summary>
        [FormerlySerializedAs("X_by_width")]
        public float XByWidth;
        [FormerlySerializedAs("X_by_height")]       
        public float XByHeight;
        [FormerlySerializedAs("Y_by_width")]
        public float YByWidth;
        [FormerlySerializedAs("Y_by_height")]
        public float YByHeight;
        /// <summary>
        /// Element size, built the same way from screen width and height. It is turned into a
        /// world-space extent in GuiResize.
        /// </summary>
        [FormerlySerializedAs("X_size_by_width")]
        public float XSizeByWidth;
        [FormerlySerializedAs("X_size_by_height")]
        public float XSizeByHeight;
        [FormerlySerializedAs("Y_size_by_width")]
        public float YSizeByWidth;
        [FormerlySerializedAs("Y_size_by_height")]
        public float YSizeByHeight;

        /// <summary>
        /// Texture size in pixels, used only to scale a plain tk2dSprite. Both axes must be at
        /// least 1, or GuiResize logs an error and leaves the scale unchanged.
        /// </summary>
        [FormerlySerializedAs("Texture_size")]
        public Vector2 TextureSize;

        /// <summary>
        /// None keeps the element purely visual: it is never registered in Main.GuiButtons and
        /// Awake does not colour it.
        /// </summary>
        [FormerlySerializedAs("Button_action")]
        public ButtonActions ButtonAction;

        /// <summary>
        /// Passed to Main.ShowUpgradeWindow when ButtonAction is SelectUpgrade; no other action
        /// reads these two fields.
        /// </summary>
        [FormerlySerializedAs("Upgrade")]
        public Upgrades.UpgradeType Upgrade;
        [FormerlySerializedAs("Upgrade_required")]
        public Upgrades.UpgradeType UpgradeRequired;

        /// <summary>
        /// Hit rectangle for taps: its centre and full size as screen fractions. The centre is
        /// shifted by the parent and scroll offsets, like the drawn position. The size is not
        /// shifted.
        /// </summary>
        [FormerlySerializedAs("Collider_x_by_width")]
        public float ColliderXByWidth;
        [FormerlySerializedAs("Collider_x_by_height")]
        public float ColliderXByHeight;
        [FormerlySerializedAs("Collider_y_by_width")]
        public float ColliderYByWidth;
        [FormerlySerializedAs("Collider_y_by_height")]
        public float ColliderYByHeight;
        [FormerlySerializedAs("Collider_x_size_by_width")]
        public float ColliderXSizeByWidth;
        [FormerlySerializedAs("Collider_x_size_by_height")]
        public float ColliderXSizeByHeight;
        [FormerlySerializedAs("Collider_y_size_by_width")]
        public float ColliderYSizeByWidth;
        [FormerlySerializedAs("Collider_y_size_by_height")]
        public float ColliderYSizeByHeight;

        /// <summary>
        /// A second rectangle that a tap must also fall inside. Unlike the collider, it ignores
        /// parent and scroll offsets. With the defaults below (centre 0.5/0.5 of width/height, size
        /// 1x the width and height), it covers the whole screen. For x, 0.5w - 0.5w = 0 to 0.5w +
        /// 0.5w = w, so it rejects nothing until narrowed.
        /// </summary>
        [FormerlySerializedAs("Clickable_area_x_by_height")]
        public float ClickableAreaXByHeight;
        [FormerlySerializedAs("Clickable_area_y_by_width")]
        public float ClickableAreaYByWidth;
        [FormerlySerializedAs("Clickable_area_x_size_by_height")]
        public float ClickableAreaXSizeByHeight;
        [FormerlySerializedAs("Clickable_area_y_size_by_width")]
        public float ClickableAreaYSizeByWidth;

        [FormerlySerializedAs("Clickable_area_x_by_width")]
        public float ClickableAreaXByWidth = 0.5f;
        [FormerlySerializedAs("Clickable_area_y_by_height")]
        public float ClickableAreaYByHeight = 0.5f;
        [FormerlySerializedAs("Clickable_area_x_size_by_width")]
        public float ClickableAreaXSizeByWidth = 1f;
        [FormerlySerializedAs("Clickable_area_y_size_by_height")]
        public float ClickableAreaYSizeByHeight = 1f;

        /// <summary>
        /// Colours applied by ColorizeButton. The tab-selected colour wins over both focus colours
        /// whenever TabSelected is set.
        /// </summary>
        [FormerlySerializedAs("Button_color_unfocused")]
        public Color ButtonColorUnfocused;
        [FormerlySerializedAs("Button_color_focused")]
        public Color ButtonColorFocused;
        [FormerlySerializedAs("Button_color_tab_selected")]
        public Color ButtonColorTabSelected;

        /// <summary>
        /// When true, HighlightTexture overwrites the sprite colour every frame, after any focus
        /// colouring, so the pulse hides the button colours.
        /// </summary>
        [FormerlySerializedAs("Highlighted")]
        public bool Highlighted;
        /// <summary>
        /// Either flag makes ButtonEnabled false, so collision tests fail and the button cannot be
        /// focused or pressed. SelectTab sets TabSelected, which keeps the current tab from being
        /// pressed again.
        /// </summary>
        [HideInInspector]
        public bool ButtonBlocked;
        [HideInInspector]
        public bool TabSelected;

        /// <summary>
        /// Phase speed in radians per unscaled second. The default 5 gives one full pulse every
        /// 2π/5 ≈ 1.26 s. The colour swings between the min and max colours, which by default
        /// differ only in alpha (0.05 to 0.2).
        /// </summary>
        [FormerlySerializedAs("Speed_of_highlighting")]
        public float SpeedOfHighlighting = 5f;
        [FormerlySerializedAs("Hightlighted_min_color")]
        public Color HightlightedMinColor = new Color(0f, 0f, 0f, 0.05f);
        [FormerlySerializedAs("Hightlighted_max_color")]
        public Color HightlightedMaxColor = new Color(0f, 0f, 0f, 0.2f);

        /// <summary>
        /// Adds the root GuiScroll offset to both drawing and hit testing. GuiResize clears it if
        /// the root has no GuiScroll.
        /// </summary>
        [FormerlySerializedAs("Scrolling")]
        public bool Scrolling;

        /// <summary>
        /// Sound.SoundType.None disables the matching sound.
        /// </summary>
        [FormerlySerializedAs("Sound_select")]
        public Sound.SoundType SoundSelect = Sound.SoundType.Button_select_stone;
        [FormerlySerializedAs("Sound_press")]
        public Sound.SoundType SoundPress = Sound.SoundType.Button_press_stone;

        /// <summary>
        /// On PC, CheckForPressed fires the action only on the call whose onRelease argument equals
        /// this flag. Set it to act on release instead of on press.
        /// </summary>
        [FormerlySerializedAs("Press_on_release")]
        public bool PressOnRelease;
        /// <summary>
        /// On mobile, a tap-triggered button fires on the press call of CheckForPressed. Other
        /// buttons wait for CheckForPressedMobile.
        /// </summary>
        [FormerlySerializedAs("Press_on_tap")]
        public bool PressOnTap;

        /// <summary>
        /// Read only by SelectLevelOnMap: -1 asks Main to try destroying a wall, and any other
        /// value is passed on as the level to show.
        /// </summary>
        [FormerlySerializedAs("Int_variable")]
        public int IntVariable;
        [FormerlySerializedAs("Dont_forget_button")]
        public bool DontForgetButton;

        /// <summary>
        /// Focus state from the latest CheckForFocused call and from the previous Update. Their
        /// transition from true to false is what restores the unfocused colour.
        /// </summary>
        private bool _buttonFocused;
        private bool _buttonLastFocused;

        /// <summary>
        /// Highlight phase in radians, kept in [0, 2π) by HighlightTexture.
        /// </summary>
        private float _highlightAnimation;

        // Components

        private Transform _transform;
        /// <summary>
        /// At most one of these drives rendering. GuiResize, ColorizeButton and HighlightTexture
        /// all check them in the order plain, tiled, sliced, and the first non-null one wins.
        /// </summary>
        private tk2dSprite _sprite;
        private tk2dTiledSprite _tiledSprite;
        private tk2dSlicedSprite _slicedSprite;

        private void Awake()
        {
            // Caches the components once. GuiResize does nothing while _transform is still null,
            // so calls made before Awake are ignored.
            _transform = transform;
            _sprite = gameObject.GetComponent<tk2dSprite>();
            _tiledSprite = gameObject.GetComponent<tk2dTiledSprite>();
            _slicedSprite = gameObject.GetComponent<tk2dSlicedSprite>();

            // Gives buttons their unfocused colour from the first frame, before any input test
            // runs.
            if (ButtonAction != ButtonActions.None)
            {
                ColorizeButton(false);
            }

            _buttonFocused = false;
            _buttonLastFocused = false;
            _highlightAnimation = 0f;
        }

        private void Start()
        {
            // Registration happens in Start rather than Awake, so a ButtonAction assigned in the
            // Inspector or before Start is already set. Elements with None can still be registered
            // later through the overload that takes an action.
            if (ButtonAction != ButtonActions.None)
            {
                RememberAsButton();
            }

            // Lays the element out once before the first Update, so it does not show a frame at
            // its prefab position.
            GuiResize();
        }

        /// <summary>
        /// Adds any GameObject to Main.GuiButtons unless it is already listed, so repeated calls
        /// never create duplicates.
        /// </summary>
        public static void RememberAsButton(GameObject buttonGameObject)
        {
            if (!Main.GuiButtons.Contains(buttonGameObject))
            {
                Main.GuiButtons.Add(buttonGameObject);
            }
        }

        public void RememberAsButton()
        {
            if (!Main.GuiButtons.Contains(gameObject))
            {
                Main.GuiButtons.Add(gameObject);
            }
        }

        /// <summary>
        /// Sets the action first, then registers. This lets code turn a plain element into a button
        /// at runtime.
        /// </summary>
        public void RememberAsButton(ButtonActions buttonAction)
        {
            ButtonAction = buttonAction;
            RememberAsButton();
        }

        private void Update()
        {
            // Layout is recomputed every frame, so changes to screen size, parent offsets or
            // scroll position take effect straight away.
            GuiResize();

            // CheckForFocused only ever applies the focused colour. The unfocused colour comes
            // from here, on the first frame after focus is lost. If CheckForFocused is not called
            // again, _buttonFocused keeps its last value.
            if((_buttonLastFocused) && (!_buttonFocused))
            {
                ColorizeButton(false);
            }

            if (Highlighted)
            {
                HighlightTexture();
            }

            // Must run after the comparison above, so the next frame sees this frame's focus state
            // as the previous one.
            _buttonLastFocused = _buttonFocused;
        }

        public void GuiResize()
        {
            // The position fields are copied into locals so the parent and scroll offsets never
            // build up in the serialized fields from one frame to the next.
            if (_transform != null)
            {
                // Position

                float xByWidth = XByWidth;
                float xByHeight = XByHeight;
                float yByWidth = YByWidth;
                float yByHeight = YByHeight;

                if (_transform.parent != null)
                {
                    // Parent offsets are plain fractions added to this element's own, so moving a
                    // GuiSpriteParent moves every child by the same screen-relative amount.
                    if (_transform.parent.GetComponent<GuiSpriteParent>() != null)
                    {
                        GuiSpriteParent guiSpriteParent = _transform.parent.GetComponent<GuiSpriteParent>();

                        xByWidth += guiSpriteParent.GetXByWidth();
                        xByHeight += guiSpriteParent.GetXByHeight();
                        yByWidth += guiSpriteParent.GetYByWidth();
                        yByHeight += guiSpriteParent.GetYByHeight();
                    }
                }

                // The scroll offset is ScrollingPosition scaled per axis by separate width and
                // height coefficients, following the same width/height split as the position
                // fields.
                if (Scrolling)
                {
                    if (transform.root.gameObject.GetComponent<GuiScroll>() != null)
                    {
                        GuiScroll guiScroll = transform.root.gameObject.GetComponent<GuiScroll>();

                        xByWidth += guiScroll.ScrollingPosition.x * guiScroll.ScrollingGuiKoefWidth.x;
                        xByHeight += guiScroll.ScrollingPosition.x * guiScroll.ScrollingGuiKoefHeight.x;
                        yByWidth += guiScroll.ScrollingPosition.y * guiScroll.ScrollingGuiKoefWidth.y;
                        yByHeight += guiScroll.ScrollingPosition.y * guiScroll.ScrollingGuiKoefHeight.y;
                    }
                    else
                    {
                        // Without a GuiScroll on the root, the flag is cleared. Both this method
                        // and CheckForButtonCollisions then stop applying scroll offsets.
                        Scrolling = false;
                    }
                }

                if (_sprite != null)
                {
                    // Turns the screen-pixel centre into world space, keeping the existing z. For
                    // example, fractions 0.5/0.5 of width/height on 1920x1080 give the world point
                    // under pixel (960, 540).
                    Vector3 position = Camera.main.ScreenToWorldPoint(new Vector3(xByWidth * Screen.width + xByHeight * Screen.height,
                                               yByWidth * Screen.width + yByHeight * Screen.height));
                    _transform.position = new Vector3(position.x, position.y, _transform.position.z);

                    // Subtracting the world point of the screen origin turns a pixel extent into a
                    // world-space extent. This removes the camera offset so only the size remains.
                    position = Camera.main.ScreenToWorldPoint(new Vector3(XSizeByWidth * Screen.width + XSizeByHeight * Screen.height,
                                               YSizeByWidth * Screen.width + YSizeByHeight * Screen.height))
                                                  - Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));

                    if (TextureSize.x >= 1 & TextureSize.y >= 1)
                    {
                        // The scale treats the texture as spanning TextureSize / PixelsPerMeter
                        // world units at scale 1. For example, a 30 px wide texture asked to fill
                        // 2 world units gets scale 15 / 30 * 2 = 1.
                        _sprite.scale = new Vector3(PixelsPerMeter / TextureSize.x * position.x,
                        PixelsPerMeter / TextureSize.y * position.y, 1);
                    }
                    else
                    {
                        DebugLogger.LogError("Division by zero (texture size must be 1x1 or bigger)");
                    }
                    
                }
                else if (_tiledSprite != null)
                {
                    Vector3 position = Camera.main.ScreenToWorldPoint(new Vector3(xByWidth * Screen.width + xByHeight * Screen.height,
                                               yByWidth * Screen.width + yByHeight * Screen.height));
                    _transform.position = new Vector3(position.x, position.y, _transform.position.z);

                    position = Camera.main.ScreenToWorldPoint(new Vector3(XSizeByWidth * Screen.width + XSizeByHeight * Screen.height,
                                              YSizeByWidth * Screen.width + YSizeByHeight * Screen.height))
                                                 - Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));

                    // Tiled and sliced sprites are sized by their dimensions rather than by scale,
                    // so the world extent is multiplied by PixelsPerMeter. For example, 2 world
                    // units become 30.
                    _tiledSprite.dimensions = new Vector2(position.x * PixelsPerMeter, position.y * PixelsPerMeter);
                }
                else if (_slicedSprite != null)
                {
                    // For sliced sprites, half the size is subtracted from the centre on each
                    // term, so the transform lands at the lower-left corner of the rectangle. The
                    // X/Y fields still describe the centre, as for the other sprite types.
                    Vector3 position = Camera.main.ScreenToWorldPoint(new Vector3(
                                               (xByWidth - XSizeByWidth/2) * Screen.width + (xByHeight - XSizeByHeight /2) * Screen.height,
                                               (yByWidth - YSizeByWidth / 2) * Screen.width + (yByHeight - YSizeByHeight / 2) * Screen.height));
                    _transform.position = new Vector3(position.x, position.y, _transform.position.z);

                    position = Camera.main.ScreenToWorldPoint(new Vector3(XSizeByWidth * Screen.width + XSizeByHeight * Screen.height,
                                              YSizeByWidth * Screen.width + YSizeByHeight * Screen.height))
                                                 - Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));

                    _slicedSprite.dimensions = new Vector2(position.x * PixelsPerMeter, position.y * PixelsPerMeter);
                    
                }
                else if (_transform.GetComponent<TextMesh>() != null)
                {
                    // Text is only positioned; its size is left to the TextMesh settings.
                    Vector3 position = Camera.main.ScreenToWorldPoint(new Vector3(xByWidth * Screen.width + xByHeight * Screen.height,
                                              yByWidth * Screen.width + yByHeight * Screen.height));
                    _transform.position = new Vector3(position.x, position.y, _transform.position.z);
                }
            }
        }

        /// <summary>
        /// On PC any enabled button under the pointer is focused. On mobile only
        /// Main.SelectedButton can be, so a tap selects a button before it shows focus. Platforms
        /// that report neither build are never focused. The result is stored for Update and
        /// returned to the caller.
        /// </summary>
        public bool CheckForFocused()
        {
            bool isFocused = false;

            if (Main.PcBuild() || ((Main.MobileBuild()) && (Main.SelectedButton == gameObject)))
            {
                isFocused = CheckForButtonCollisions();
                if (isFocused)
                {
                    ColorizeButton(true);
                }
            }

            _buttonFocused = isFocused;

            return isFocused;
        }

        /// <summary>
        /// Called with onRelease false on press and true on release. It returns whether the tap hit
        /// the button, even when no action fires. The press sound plays on every hit press,
        /// whatever the platform or PressOnRelease.
        /// </summary>
        public bool CheckForPressed(bool onRelease)
        {
            bool isPressed = false;

            isPressed = CheckForButtonCollisions();
            if ((isPressed) && (!onRelease))
            {
                PlaySoundPress();
            }

            // On PC only the call matching PressOnRelease can act, so one click fires the action
            // at most once. On mobile, both calls are allowed through to update the selection.
            if (((Main.PcBuild() && (onRelease == PressOnRelease)) || (Main.MobileBuild())))
            {
                if (isPressed)
                {
                    if (Main.PcBuild())
                    {
                        PressButton();
                    }

                    if (Main.MobileBuild())
                    {
                        // A hit on either call makes this the selected button, which
                        // CheckForFocused then treats as focused on mobile.
                        Main.SelectedButton = gameObject;

                        if (PressOnTap && (!onRelease))
                        {
                            PressButton();
                        }
                    }
                }
            }

            return isPressed;
        }

        /// <summary>
        /// The mobile trigger for buttons that do not fire on tap. It has no sound and does not
        /// change the selection; PressOnTap buttons are skipped because CheckForPressed already
        /// fired them.
        /// </summary>
        public void CheckForPressedMobile()
        {
            bool isPressed = false;

            isPressed = CheckForButtonCollisions();

            if (!PressOnTap)
            {
                if (isPressed)
                {
                    PressButton();
                }
            }
        }

        private void PlaySoundPress()
        {
            if (SoundPress != Sound.SoundType.None)
            {
                Sound.PlaySound(SoundPress);
            }
        }

        private void PlaySoundSelect()
        {
            if (SoundSelect != Sound.SoundType.None)
            {
                Sound.PlaySound(SoundSelect);
            }
        }

        /// <summary>
        /// Runs the game command for ButtonAction. Two-step actions such as restart, quit and reset
        /// progress open a dialog whose yes and no buttons carry the follow-up actions handled
        /// below. Any value without a case, such as None or SettingsInGame, reaches the default
        /// branch and is only logged.
        /// </summary>
        private void PressButton()
        {
            switch(ButtonAction)
            {
                case ButtonActions.PauseGame:
                    Main.PauseGame();
                    break;
                case ButtonActions.ContinueGame:
                    Main.ContinueGame();
                    break;
                case ButtonActions.RestartGame:
                    // Main.ShowDialogWindow receives the yes and no actions along with the
                    // localized prompt. Choosing yes comes back through DialogRestartGameYes.
                    Main.ShowDialogWindow(ButtonActions.DialogRestartGameYes, ButtonActions.DialogNo,
                        Localization.GetLocalizedText("#dialog_restart_level"));
                    break;
                case ButtonActions.QuitGame:
                    Main.ShowDialogWindow(ButtonActions.DialogQuitGameYes, ButtonActions.DialogNo,
                        Localization.GetLocalizedText("#dialog_quit_level"));
                    break;
                case ButtonActions.DialogNo:
                    Main.CancelDialog();
                    break;
                case ButtonActions.DialogQuitGameYes:
                    // The dialog is closed before leaving the level, so it is not still open over
                    // the menu.
                    Main.CancelDialog();
                    Main.QuitLevel(0, Main.MainMenuTabs.Levels);
                    break;
                case ButtonActions.DialogRestartGameYes:
                    Main.CancelDialog();
                    Main.StartNewGame(Main.CurrentLevel);
                    break;
                case ButtonActions.TabLevels:
                    Main.SelectMainMenuTab(Main.MainMenuTabs.Levels);
                    break;
                case ButtonActions.TabUpgrade:
                    Main.SelectMainMenuTab(Main.MainMenuTabs.Upgrades);
                    break;
                case ButtonActions.TabBank:
                    Main.SelectMainMenuTab(Main.MainMenuTabs.Bank);
                    break;
                case ButtonActions.TabSettings:
                    Main.SelectMainMenuTab(Main.MainMenuTabs.Settings);
                    break;
                case ButtonActions.EmptyButton:
                    break;
                case ButtonActions.SelectLevelOnMap:
                    // IntVariable -1 asks Main to try destroying a wall. Every other value,
                    // including 0, opens the level select window for that value.
                    if (IntVariable == -1)
                    {
                        Main.TryToDestroyWall();
                    }
                    else if (IntVariable == 0)
                    {
                        Main.ShowLevelSelectWindow(IntVariable);
                    }
                    else
                    {
                        Main.ShowLevelSelectWindow(IntVariable);
                    }
                    break;
                case ButtonActions.ChooseLevelNo:
                    Main.CancelLevelSelect();
                    break;
                case ButtonActions.ChooseLevelYes:
                    // Starts Save.LastLevel, not this button's IntVariable, so it relies on the
                    // level-select step having set that value first.
                    Main.StartNewGame(Save.LastLevel);
                    break;
                case ButtonActions.SoundOnOff:
                    Main.SoundOnOff();
                    break;
                case ButtonActions.MusicOnOff:
                    Main.MusicOnOff();
                    break;
                case ButtonActions.SelectUpgrade:
                    Main.ShowUpgradeWindow(Upgrade, UpgradeRequired);
                    break;
                case ButtonActions.UpgradeNo:
                    Main.CancelUpgradeSelect();
                    break;
                case ButtonActions.UpgradeYes:
                    Main.BuyUpgrade();
                    break;
                case ButtonActions.OpenUpgrades:
                    Main.QuitLevel(1, Main.MainMenuTabs.Upgrades);
                    break;
                case ButtonActions.RetryLevel:
                    Main.StartNewGame(Main.CurrentLevel);
                    break;
                case ButtonActions.BackToMap:
                    Main.QuitLevel(1, Main.MainMenuTabs.Levels);
                    break;
                case ButtonActions.ResetProgress:
                    Main.ShowDialogWindow(ButtonActions.DialogResetProgressYes, ButtonActions.DialogNo,
                        Localization.GetLocalizedText("#dialog_reset_progress"));
                    break;
                case ButtonActions.DialogResetProgressYes:
                    Main.CancelDialog();
                    Main.ResetProgress();
                    break;
                case ButtonActions.LanguageEnglish:
                    Main.ChangeLocale(Localization.Languages.en);
                    break;
                case ButtonActions.LanguageRussian:
                    Main.ChangeLocale(Localization.Languages.ru);
                    break;
                case ButtonActions.LanguageGerman:
                    Main.ChangeLocale(Localization.Languages.de);
                    break;
                case ButtonActions.LanguageFrench:
                    Main.ChangeLocale(Localization.Languages.fr);
                    break;
                case ButtonActions.LanguageSpanish:
                    Main.ChangeLocale(Localization.Languages.es);
                    break;
                case ButtonActions.LanguagePortugueseBrazil:
                    Main.ChangeLocale(Localization.Languages.pt);
                    break;
                case ButtonActions.SpellFrostblast:
                    Player.TryCastFromSpellPanel(Spell.TypesOfSpell.Frostblast);
                    break;
                case ButtonActions.SpellThunderstorm:
                    Player.TryCastFromSpellPanel(Spell.TypesOfSpell.Thunderstorm);
                    break;
                case ButtonActions.SpellWindflaw:
                    Player.TryCastFromSpellPanel(Spell.TypesOfSpell.Windflaw);
                    break;
                case ButtonActions.SpellAcidcloud:
                    Player.TryCastFromSpellPanel(Spell.TypesOfSpell.Acidcloud);
                    break;
                case ButtonActions.DebugCheatAddGold:
                    DebugSettings.DebugCheatAddGold();
                    break;
                case ButtonActions.DebugCheatDecreaseGold:
                    DebugSettings.DebugCheatDecreaseGold();
                    break;
                case ButtonActions.DebugCheatFullUpgrades:
                    DebugSettings.DebugCheatFullUpgrades();
                    break;
                case ButtonActions.DebugCheatResetUpgrades:
                    DebugSettings.DebugCheatResetUpgrades();
                    break;
                case ButtonActions.DebugCheatUnlockLevels:
                    DebugSettings.DebugCheatUnlockLevels();
                    break;
                case ButtonActions.DebugCheatUnlockLevelsLarge:
                    DebugSettings.DebugCheatUnlockLevelsLarge();
                    break;
                // Each purchase and share action first calls Bank.SetBankHighlighting(false,
                // null). It then checks the connection and shows the no-internet dialog instead of
                // contacting the store when offline.
                case ButtonActions.InAppPurchaseGold1:
                    Bank.SetBankHighlighting(false, null);
                    if (Main.InternetConnectionExists())
                    {
                        Main.MainIapPurchaser.BuyProductId(IapPurchaser.IapPurchaseType.gold1);
                    }
                    else
                    {
                        Main.ShowDialogNoInternet();
                    }
                    break;
                case ButtonActions.InAppPurchaseGold2:
                    Bank.SetBankHighlighting(false, null);
                    if (Main.InternetConnectionExists())
                    {
                        Main.MainIapPurchaser.BuyProductId(IapPurchaser.IapPurchaseType.gold2);
                    }
                    else
                    {
                        Main.ShowDialogNoInternet();
                    }
                    break;
                case ButtonActions.InAppPurchaseGold5:
                    Bank.SetBankHighlighting(false, null);
                    if (Main.InternetConnectionExists())
                    {
                        Main.MainIapPurchaser.BuyProductId(IapPurchaser.IapPurchaseType.gold5);
                    }
                    else
                    {
                        Main.ShowDialogNoInternet();
                    }
                    break;
                case ButtonActions.InAppPurchaseGold10:
                    Bank.SetBankHighlighting(false, null);
                    if (Main.InternetConnectionExists())
                    {
                        Main.MainIapPurchaser.BuyProductId(IapPurchaser.IapPurchaseType.gold10);
                    }
                    else
                    {
                        Main.ShowDialogNoInternet();
                    }
                    break;
                case ButtonActions.InAppPurchaseGold25:
                    Bank.SetBankHighlighting(false, null);
                    if (Main.InternetConnectionExists())
                    {
                        Main.MainIapPurchaser.BuyProductId(IapPurchaser.IapPurchaseType.gold25);
                    }
                    else
                    {
                        Main.ShowDialogNoInternet();
                    }
                    break;
                case ButtonActions.InAppPurchaseGold50:
                    Bank.SetBankHighlighting(false, null);
                    if (Main.InternetConnectionExists())
                    {
                        Main.MainIapPurchaser.BuyProductId(IapPurchaser.IapPurchaseType.gold50);
                    }
                    else
                    {
                        Main.ShowDialogNoInternet();
                    }
                    break;
                case ButtonActions.InAppPurchaseGold100:
                    Bank.SetBankHighlighting(false, null);
                    if (Main.InternetConnectionExists())
                    {
                        Main.MainIapPurchaser.BuyProductId(IapPurchaser.IapPurchaseType.gold100);
                    }
                    else
                    {
                        Main.ShowDialogNoInternet();
                    }
                    break;
                case ButtonActions.ShareFacebook:
                    Bank.SetBankHighlighting(false, null);
                    if (Main.InternetConnectionExists())
                    {
                        // The coroutine is started on this MonoBehaviour, so Unity stops it if
                        // this GameObject is deactivated or destroyed before it finishes.
                        StartCoroutine(Bank.OpeningFacebook(true));
                    }
                    else
                    {
                        Main.ShowDialogNoInternet();
                    }
                    break;
                case ButtonActions.ShareTwitter:
                    Bank.SetBankHighlighting(false, null);
                    if (Main.InternetConnectionExists())
                    {
                        StartCoroutine(Bank.OpeningTwitter(true));
                    }
                    else
                    {
                        Main.ShowDialogNoInternet();
                    }
                    break;
                case ButtonActions.ShareFreeFacebook:
                    Bank.SetBankHighlighting(false, null);
                    if (Main.InternetConnectionExists())
                    {
                        StartCoroutine(Bank.OpeningFacebook(false));
                    }
                    else
                    {
                        Main.ShowDialogNoInternet();
                    }
                    break;
                case ButtonActions.ShareFreeTwitter:
                    Bank.SetBankHighlighting(false, null);
                    if (Main.InternetConnectionExists())
                    {
                        StartCoroutine(Bank.OpeningTwitter(false));
                    }
                    else
                    {
                        Main.ShowDialogNoInternet();
                    }
                    break;
                case ButtonActions.DebugConsoleCap:
                    DebugLogger.CatchCap();
                    break;
                case ButtonActions.DebugConsoleHide:
                    DebugLogger.HideWindow();
                    // Each console button also calls DebugLogger.CatchCap after its own action, as
                    // DebugConsoleCap does on its own.
                    DebugLogger.CatchCap();
                    break;
                case ButtonActions.DebugConsoleMode:
                    DebugLogger.SwitchMode();
                    DebugLogger.CatchCap();
                    break;
                case ButtonActions.DebugCheatShowConsole:
                    DebugSettings.DebugCheatShowConsole();
                    break;
                case ButtonActions.DebugCheatShowAd:
                    DebugSettings.DebugCheatShowAd();
                    break;
                case ButtonActions.WatchAdDoubleGold:
                    Ads.ShowVideoAd();
                    break;
                case ButtonActions.UnlockWallForGold:
                    Main.TryToUnlockWallForGold();
                    break;
                case ButtonActions.OpenLocalesWindow:
                    Main.OpenLocalesWindow();
                    break;
                case ButtonActions.CloseLocalesWindow:
                    Main.CloseLocalesWindow();
                    break;
                case ButtonActions.SettingsAboutOpen:
                    Main.OpenAbout();
                    break;
                case ButtonActions.SettingsAboutClose:
                    Main.CloseAbout();
                    break;
                case ButtonActions.SettingsReviewWindow:
                    Reviews.OpenSettingsReviewWindow();
                    break;
                case ButtonActions.SettingsReviewWindowStore:
                    // The choice is reported to GameAnalytics before the dialog closes and the
                    // store page opens.
                    GameAnalytics.LeaveReview(GameAnalytics.LeaveReviewType.SettingsWindowYes, Reviews.CurrentStoreName());
                    Main.CancelDialog();
                    Reviews.GoToApplicationInStore();
                    break;
                case ButtonActions.SettingsReviewWindowEmail:
                    GameAnalytics.LeaveReview(GameAnalytics.LeaveReviewType.SettingsWindowYes, "Email");
                    Main.CancelDialog();
                    Reviews.SendFeedbackEmail();
                    break;
                case ButtonActions.RateGameYes:
                    GameAnalytics.LeaveReview(GameAnalytics.LeaveReviewType.DialogYes, Reviews.CurrentStoreName());
                    // With no known store type, the rate prompt opens the website instead. The
                    // rate window is closed in both cases.
                    if (Reviews.GetCurrentStoreType() != Reviews.TypeOfStore.None)
                    {
                        Reviews.GoToApplicationInStore();
                    }
                    else
                    {
                        Reviews.GoToWebsite();
                    }
                    Reviews.CloseRateGameWindow();
                    break;
                case ButtonActions.RateGameNo:
                    Reviews.CloseRateGameWindow();
                    break;
                case ButtonActions.DebugCheatResetProgress:
                    DebugSettings.DebugCheatResetProgress();
                    break;
                case ButtonActions.SettingsAboutMoreGames:
                    Main.AboutGoToOtherGames();
                    break;
                case ButtonActions.SettingsAboutVisitWebsite:
                    Main.AboutGoToGameWebsite();
                    break;
                case ButtonActions.RestorePurchases:
                    Bank.SetBankHighlighting(false, null);
                    if (Main.InternetConnectionExists())
                    {
                        Main.MainIapPurchaser.RestorePurchases();
                    }
                    else
                    {
                        Main.ShowDialogNoInternet();
                    }
                    break;
                default:
                    DebugLogger.Log("No actions for button \"" + ButtonAction + "\"");
                    break;
            }
        }

        /// <summary>
        /// A tap counts as a hit only when the button is enabled and the tap lies inside both the
        /// clickable area and the collider, with all edges inclusive. For example, collider centre
        /// 0.5 by width and size 0.1 by width on a 1000 px wide screen gives x from 450 to 550.
        /// Only the collider centre moves with the parent and scroll offsets.
        /// </summary>
        private bool CheckForButtonCollisions()
        {
            bool result = false;
            
            if (ButtonEnabled())
            {
                float colliderXByWidth = ColliderXByWidth;
                float colliderXByHeight = ColliderXByHeight;
                float colliderYByWidth = ColliderYByWidth;
                float colliderYByHeight = ColliderYByHeight;

                if (_transform.parent != null)
                {
                    if (_transform.parent.GetComponent<GuiSpriteParent>() != null)
                    {
                        GuiSpriteParent guiSpriteParent = _transform.parent.GetComponent<GuiSpriteParent>();

                        colliderXByWidth += guiSpriteParent.GetColliderXByWidth();
                        colliderXByHeight += guiSpriteParent.GetColliderXByHeight();
                        colliderYByWidth += guiSpriteParent.GetColliderYByWidth();
                        colliderYByHeight += guiSpriteParent.GetColliderYByHeight();
                    }
                }

                // There is no GuiScroll null check here. It relies on GuiResize having already
                // cleared Scrolling when the root has no GuiScroll.
                if (Scrolling)
                {
                    GuiScroll guiScroll = transform.root.gameObject.GetComponent<GuiScroll>();

                    colliderXByWidth += guiScroll.ScrollingPosition.x * guiScroll.ScrollingGuiKoefWidth.x;
                    colliderXByHeight += guiScroll.ScrollingPosition.x * guiScroll.ScrollingGuiKoefHeight.x;
                    colliderYByWidth += guiScroll.ScrollingPosition.y * guiScroll.ScrollingGuiKoefWidth.y;
                    colliderYByHeight += guiScroll.ScrollingPosition.y * guiScroll.ScrollingGuiKoefHeight.y;
                }

                // Each bound is centre minus or plus half the size, with both the width-based and
                // height-based terms halved.
                if (Main.MainTapPosition().x >= (Screen.width * ClickableAreaXByWidth + Screen.height * ClickableAreaXByHeight -
                                               (Screen.width * ClickableAreaXSizeByWidth * 0.5f + Screen.height * ClickableAreaXSizeByHeight * 0.5f)))
                {
                    if (Main.MainTapPosition().y >= (Screen.width * ClickableAreaYByWidth + Screen.height * ClickableAreaYByHeight -
                                               (Screen.width * ClickableAreaYSizeByWidth * 0.5f + Screen.height * ClickableAreaYSizeByHeight * 0.5f)))
                    {
                        if (Main.MainTapPosition().x <= (Screen.width * ClickableAreaXByWidth + Screen.height * ClickableAreaXByHeight +
                                               (Screen.width * ClickableAreaXSizeByWidth * 0.5f + Screen.height * ClickableAreaXSizeByHeight * 0.5f)))
                        {
                            if (Main.MainTapPosition().y <= (Screen.width * ClickableAreaYByWidth + Screen.height * ClickableAreaYByHeight +
                                               (Screen.width * ClickableAreaYSizeByWidth * 0.5f + Screen.height * ClickableAreaYSizeByHeight * 0.5f)))
                            {
                                if (Main.MainTapPosition().x >= (Screen.width * colliderXByWidth + Screen.height * colliderXByHeight -
                                                   (Screen.width * ColliderXSizeByWidth * 0.5f + Screen.height * ColliderXSizeByHeight * 0.5f)))
                                {
                                    if (Main.MainTapPosition().y >= (Screen.width * colliderYByWidth + Screen.height * colliderYByHeight -
                                                   (Screen.width * ColliderYSizeByWidth * 0.5f + Screen.height * ColliderYSizeByHeight * 0.5f)))
                                    {
                                        if (Main.MainTapPosition().x <= (Screen.width * colliderXByWidth + Screen.height * colliderXByHeight +
                                                   (Screen.width * ColliderXSizeByWidth * 0.5f + Screen.height * ColliderXSizeByHeight * 0.5f)))
                                        {
                                            if (Main.MainTapPosition().y <= (Screen.width * colliderYByWidth + Screen.height * colliderYByHeight +
                                                   (Screen.width * ColliderYSizeByWidth * 0.5f + Screen.height * ColliderYSizeByHeight * 0.5f)))
                                            {
                                                result = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// A button inside an inactive root or an inactive own GameObject never reports a hit.
        /// Blocked buttons and selected tabs are excluded the same way.
        /// </summary>
        public bool ButtonEnabled()
        {
            return (!ButtonBlocked) && (!TabSelected) && transform.root.gameObject.activeSelf && gameObject.activeSelf;
        }

        /// <summary>
        /// Only sliced sprites switch between the pressed and normal border frames. Every sprite
        /// type is then recoloured, and ColorizeButton gives the tab colour priority.
        /// </summary>
        public void SelectTab(bool selected)
        {
            TabSelected = selected;

            if (TabSelected)
            {
                if (_slicedSprite != null)
                {
                    _slicedSprite.SetSprite("button_pressed_borders");
                }
            }
            else
            {
                if (_slicedSprite != null)
                {
                    _slicedSprite.SetSprite("button_borders");
                }
            }

            ColorizeButton(false);
        }

        /// <summary>
        /// The colour is chosen in the order tab-selected, then focused, then unfocused. It is
        /// written to the first non-null sprite component.
        /// </summary>
        private void ColorizeButton(bool focused)
        {
            if (TabSelected)
            {
                if (_sprite != null)
                {
                    _sprite.color = ButtonColorTabSelected;
                }
                else if (_tiledSprite != null)
                {
                    _tiledSprite.color = ButtonColorTabSelected;
                }
                else if (_slicedSprite != null)
                {
                    _slicedSprite.color = ButtonColorTabSelected;
                }
            }
            else
            {
                if (focused)
                {
                    if (_sprite != null)
                    {
                        _sprite.color = ButtonColorFocused;
                    }
                    else if (_tiledSprite != null)
                    {
                        _tiledSprite.color = ButtonColorFocused;
                    }
                    else if (_slicedSprite != null)
                    {
                        _slicedSprite.color = ButtonColorFocused;
                    }
                }
                else
                {
                    if (_sprite != null)
                    {
                        _sprite.color = ButtonColorUnfocused;
                    }
                    else if (_tiledSprite != null)
                    {
                        _tiledSprite.color = ButtonColorUnfocused;
                    }
                    else if (_slicedSprite != null)
                    {
                        _slicedSprite.color = ButtonColorUnfocused;
                    }
                }
            }
        }

        private void HighlightTexture()
        {
            // Uses unscaled time, so the pulse keeps running while Time.timeScale is 0, for
            // example when the game is paused.
            _highlightAnimation += SpeedOfHighlighting * Time.unscaledDeltaTime;
            // One subtraction is enough to keep the phase in range unless a single frame advances
            // it by more than 2π.
            if (_highlightAnimation >= Mathf.PI * 2)
            {
                _highlightAnimation -= Mathf.PI * 2;
            }
            float sin = Mathf.Sin(_highlightAnimation);

            // Each channel is the midpoint plus sin times half the range, so sin 1 gives the max
            // colour and sin -1 the min. With the default alphas: 0.125 ± 0.075.
            Color color = new Color((HightlightedMaxColor.r + HightlightedMinColor.r) / 2 + sin * (HightlightedMaxColor.r - HightlightedMinColor.r) / 2,
                                         (HightlightedMaxColor.g + HightlightedMinColor.g) / 2 + sin * (HightlightedMaxColor.g - HightlightedMinColor.g) / 2,
                                         (HightlightedMaxColor.b + HightlightedMinColor.b) / 2 + sin * (HightlightedMaxColor.b - HightlightedMinColor.b) / 2,
                                         (HightlightedMaxColor.a + HightlightedMinColor.a) / 2 + sin * (HightlightedMaxColor.a - HightlightedMinColor.a) / 2);

            if (_sprite != null)
            {
                _sprite.color = color;
            }
            else if (_tiledSprite != null)
            {
                _tiledSprite.color = color;
            }
            else if (_slicedSprite != null)
            {
                _slicedSprite.color = color;
            }
        }

        /// <summary>
        /// Unity stores this enum in serialized buttons by its integer value, so reordering or
        /// inserting members changes what existing buttons do.
        /// </summary>
        public enum ButtonActions
        {
            None,
            PauseGame,
            ContinueGame,
            RestartGame,
            QuitGame,
            SettingsInGame,
            DialogQuitGameYes,
            DialogRestartGameYes,
            EmptyButton,
            DialogNo,
            TabLevels,
            TabUpgrade,
            TabBank,
            TabSettings,
            SelectLevelOnMap,
            ChooseLevelNo,
            ChooseLevelYes,
            SoundOnOff,
            MusicOnOff,
            SelectUpgrade,
            UpgradeNo,
            UpgradeYes,
            OpenUpgrades,
            RetryLevel,
            BackToMap,
            ResetProgress,
            DialogResetProgressYes,
            LanguageEnglish,
            LanguageRussian,
            SpellFrostblast,
            SpellThunderstorm,
            SpellWindflaw,
            SpellAcidcloud,
            DebugCheatAddGold,
            DebugCheatDecreaseGold,
            DebugCheatFullUpgrades,
            DebugCheatResetUpgrades,
            DebugCheatUnlockLevels,
            /// <summary>
            /// Numbering restarts explicitly at 39, leaving 38 unassigned. Members after this one
            /// follow on from 39.
            /// </summary>
            InAppPurchaseGold1 = 39,
            InAppPurchaseGold2,
            InAppPurchaseGold5,
            InAppPurchaseGold10,
            InAppPurchaseGold25,
            InAppPurchaseGold50,
            InAppPurchaseGold100,
            ShareFacebook,
            ShareTwitter,
            ShareFreeFacebook,
            ShareFreeTwitter,
            DebugConsoleCap,
            DebugConsoleHide,
            DebugConsoleScrollUp,
            DebugConsoleScrollDown,
            DebugConsoleMode,
            DebugCheatShowConsole,
            DebugCheatShowAd,
            WatchAdDoubleGold,
            UnlockWallForGold,
            DebugCheatUnlockLevelsLarge,
            LanguageGerman,
            LanguageFrench,
            LanguageSpanish,
            LanguagePortugueseBrazil,
            OpenLocalesWindow,
            CloseLocalesWindow,
            SettingsAboutOpen,
            SettingsAboutClose,
            SettingsReviewWindow,
            SettingsReviewWindowStore,
            SettingsReviewWindowEmail,
            RateGameYes,
            RateGameNo,
            DebugCheatResetProgress,
            SettingsAboutMoreGames,
            SettingsAboutVisitWebsite,
            RestorePurchases
        }
    }
}
