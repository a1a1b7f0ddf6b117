/*
 * Drives one recycled level slot on the scrolling world map. Its LevelShift selects which level of
 * each block of six the slot shows, counted from the level under the current scroll position.
 * Awake caches the child objects, and Start and Update pick the level from
 * GuiScroll.ScrollingPosition. SetOtherLevel then rebuilds the slot's position, sprite, labels and
 * button state from Save progress whenever that level changes. Indices divisible by 6 are the
 * tutorial (0) or walls with unlock requirements; the rest are numbered levels.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class GuiLevel : MonoBehaviour
    {
        /// <summary>
        /// With values 0 to 5, the slot shows only levels whose index modulo 6 equals this value
        /// (see GetLevelNumber).
        /// </summary>
        public int LevelShift = 0;

        /// <summary>
        /// Zero-based index of the level currently shown; 0 is the tutorial and 6, 12, 18 and so on
        /// are walls.
        /// </summary>
        public int Level;

        private Transform _transform;
        private Transform _sprite;
        private Transform _requirements;
        private GameObject _number;
        private GameObject _highlight;
        private GameObject _newLevelText;
        private GuiSpriteParent _scriptGuiSpriteParent;
        /// <summary>
        /// Holds the scroll position seen in the previous Update, so level recalculation runs only
        /// after the map has moved.
        /// </summary>
        private Vector2 _lastScrollingPosition = new Vector2();

        private void Awake()
        {
            _transform = transform;
            // These child names must exist under the slot: FindChild returns null when a name is
            // missing, and the .gameObject accesses below would then throw.
            _sprite = _transform.FindChild("Sprite");
            _requirements = _transform.FindChild("Requirements");
            _number = _transform.FindChild("Number").gameObject;
            _highlight = _transform.FindChild("Highlight").gameObject;
            _newLevelText = _transform.FindChild("New_Level_Text").gameObject;
            _scriptGuiSpriteParent = GetComponent<GuiSpriteParent>();
            // Requires Main.GuiLevelMap to be set and to carry a GuiScroll before this slot wakes.
            _lastScrollingPosition = Main.GuiLevelMap.GetComponent<GuiScroll>().ScrollingPosition;
        }

        private void Start()
        {
            Level = GetLevelNumber();
            SetOtherLevel();
        }

        private void Update()
        {
            var newScrollingPosition = Main.GuiLevelMap.GetComponent<GuiScroll>().ScrollingPosition;
            // The level is recomputed only after a scroll, and the slot is rebuilt only if the
            // scroll moved it onto a different level, because SetOtherLevel performs many lookups
            // and resizes.
            if (_lastScrollingPosition != newScrollingPosition)
            {
                var newLevel = GetLevelNumber();
                if (Level != newLevel)
                {
                    Level = newLevel;
                    SetOtherLevel();
                }
            }
            _lastScrollingPosition = newScrollingPosition;
        }

        /// <summary>
        /// Rebuilds the slot for Level by naming the object after it, placing it on the zigzag
        /// path, and choosing the sprite, highlight, label and requirement display from Save. It
        /// records the sprite's ButtonAction before the changes, so the button list in Main is only
        /// touched when clickability actually changes.
        /// </summary>
        public void SetOtherLevel()
        {
            var oldButtonAction = _sprite.GetComponent<GuiSprite>().ButtonAction;
            var newButtonAction = oldButtonAction;
        
            _transform.name = Level.ToString();
            _scriptGuiSpriteParent.YByWidth = GetY();
            _scriptGuiSpriteParent.ColliderYByWidth = GetY();
            _scriptGuiSpriteParent.XByWidth = GetX();
            _scriptGuiSpriteParent.ColliderXByWidth = GetX();
        
            var progress = 0;
            // Progress is read only for unlocked levels (indices up to UnlockedLevels - 1); locked
            // levels count as 0 progress.
            if (Level <= Save.UnlockedLevels - 1)
            {
                progress = Save.LevelProgress[Level];
            }
        
            _sprite.GetComponent<GuiSprite>().IntVariable = Level;
            _requirements.gameObject.SetActive(false);

            // Only the newest unlocked level gets the highlight and "new" label; a wall at that
            // index gets the lock variant instead.
            if (Level == Save.UnlockedLevels - 1)
            {
                if (Level%6 == 0 && Level != 0)
                {
                    _highlight.transform.localScale = new Vector3(1f, 1f, 1f);
                    // The label keeps the magnitude of its horizontal offset and only its sign is
                    // set, so one prefab value serves both sides.
                    _newLevelText.GetComponent<GuiSprite>().XByWidth = -1f * Mathf.Abs(_newLevelText.GetComponent<GuiSprite>().XByWidth);
                    _highlight.GetComponent<tk2dSprite>().SetSprite("level_on_map_ground_highlight_lock");
                    _newLevelText.GetComponent<TextMesh>().text = Localization.GetLocalizedText("#new_lock_on_map");
                }
                else
                {
                    // The highlight is mirrored on alternating blocks of six, matching GetX, which
                    // places levels 1–5 of a 12-level cycle right of centre and 7–11 left.
                    // Example: Level 8 is in block 1, so the highlight is flipped and the label
                    // offset becomes positive.
                    if ((Level / 6) % 2 == 0)
                    {
                        _highlight.transform.localScale = new Vector3(1f, 1f, 1f);
                        _newLevelText.GetComponent<GuiSprite>().XByWidth = -1f * Mathf.Abs(_newLevelText.GetComponent<GuiSprite>().XByWidth);
                    }
                    else
                    {
                        _highlight.transform.localScale = new Vector3(-1f, 1, 1f);
                        _newLevelText.GetComponent<GuiSprite>().XByWidth = 1f * Mathf.Abs(_newLevelText.GetComponent<GuiSprite>().XByWidth);
                    }
                    _highlight.GetComponent<tk2dSprite>().SetSprite("level_on_map_ground_highlight");
                    _newLevelText.GetComponent<TextMesh>().text = Localization.GetLocalizedText("#new_level_on_map");
                }
                _highlight.SetActive(true);
                _highlight.GetComponent<GuiSprite>().GuiResize();
                _newLevelText.SetActive(true);
                _newLevelText.GetComponent<GuiSprite>().GuiResize();
            }
            else
            {
                _highlight.SetActive(false);
                _newLevelText.SetActive(false);
            }

            if (Level % 6 == 0)
            {
                _number.SetActive(false);
                if (Level != 0)
                {
                    _sprite.GetComponent<GuiSprite>().IntVariable = -1;
                    // A wall with any recorded progress is shown broken and is no longer
                    // clickable.
                    if (progress > 0)
                    {
                        _sprite.GetComponent<tk2dSprite>().SetSprite("level_on_map_ground_broken_wall");
                        newButtonAction = GuiSprite.ButtonActions.None;
                    }
                    else
                    {
                        var requiredStars = Balance.WallProgressRequirements(Level);
                        var requiredGold = Balance.WallGoldRequirements(Level);

                        // A reachable wall is clickable and drawn at full brightness; a wall
                        // beyond the unlocked range uses the locked sprite and colours at about
                        // half intensity. In both cases each requirement number turns red when the
                        // player's stars or gold are below it.
                        if (Level <= Save.UnlockedLevels - 1)
                        {
                            newButtonAction = GuiSprite.ButtonActions.SelectLevelOnMap;
                            _sprite.GetComponent<tk2dSprite>().SetSprite("level_on_map_ground_wall");
                        
                            if (Main.ProgressStars < requiredStars)
                            {
                                _requirements.FindChild("Stars").FindChild("Number").GetComponent<TextMesh>().color = new Color(0.85f, 0f, 0f, 1f);
                            }
                            else
                            {
                                _requirements.FindChild("Stars").FindChild("Number").GetComponent<TextMesh>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
                            }
                            _requirements.FindChild("Stars").FindChild("Icon").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
                        
                            if (Save.Gold < requiredGold)
                            {
                                _requirements.FindChild("Gold").FindChild("Number").GetComponent<TextMesh>().color = new Color(0.85f, 0f, 0f, 1f);
                            }
                            else
                            {
                                _requirements.FindChild("Gold").FindChild("Number").GetComponent<TextMesh>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
                            }
                            _requirements.FindChild("Gold").FindChild("Icon").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
                        
                            _requirements.FindChild("Or").GetComponent<TextMesh>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
                        }
                        else
                        {
                            newButtonAction = GuiSprite.ButtonActions.None;
                            _sprite.GetComponent<tk2dSprite>().SetSprite("level_on_map_ground_wall_locked");
                        
                            if (Main.ProgressStars < requiredStars)
                            {
                                _requirements.FindChild("Stars").FindChild("Number").GetComponent<TextMesh>().color = new Color(0.425f, 0f, 0f, 1f);
                            }
                            else
                            {
                                _requirements.FindChild("Stars").FindChild("Number").GetComponent<TextMesh>().color = new Color(0.25f, 0.25f, 0.25f, 1f);
                            }
                            _requirements.FindChild("Stars").FindChild("Icon").GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
                        
                            if (Save.Gold < requiredGold)
                            {
                                _requirements.FindChild("Gold").FindChild("Number").GetComponent<TextMesh>().color = new Color(0.425f, 0f, 0f, 1f);
                            }
                            else
                            {
                                _requirements.FindChild("Gold").FindChild("Number").GetComponent<TextMesh>().color = new Color(0.25f, 0.25f, 0.25f, 1f);
                            }
                            _requirements.FindChild("Gold").FindChild("Icon").GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
                        
                            _requirements.FindChild("Or").GetComponent<TextMesh>().color = new Color(0.25f, 0.25f, 0.25f, 1f);
                        }
                        _requirements.FindChild("Stars").FindChild("Number").GetComponent<TextMesh>().text = requiredStars.ToString();
                        // The requirement block is activated before its parts are resized.
                        _requirements.gameObject.SetActive(true);
                        _requirements.FindChild("Stars").FindChild("Number").GetComponent<GuiSprite>().GuiResize();
                        _requirements.FindChild("Stars").FindChild("Icon").GetComponent<GuiSprite>().GuiResize();
                        _requirements.FindChild("Gold").FindChild("Number").GetComponent<GuiSprite>().GuiResize();
                        _requirements.FindChild("Gold").FindChild("Icon").GetComponent<GuiSprite>().GuiResize();
                        _requirements.FindChild("Or").GetComponent<GuiSprite>().GuiResize();
                        _requirements.FindChild("Gold").FindChild("Number").GetComponent<TextMesh>().text = Localization.GetSeparatedNumber(requiredGold, true);
                    }
                }
                else
                {
                    _sprite.GetComponent<GuiSprite>().IntVariable = 0;
                    // The tutorial sprite variant depends only on whether level 0 has any recorded
                    // progress.
                    if (Save.LevelProgress[0] != 0)
                    {
                        _sprite.GetComponent<tk2dSprite>().SetSprite("level_on_map_ground_tutorial_1");
                    }
                    else
                    {
                        _sprite.GetComponent<tk2dSprite>().SetSprite("level_on_map_ground_tutorial_0");           
                    }
                    newButtonAction = GuiSprite.ButtonActions.SelectLevelOnMap;            
                }
            }
            else
            {
                // Example: Level 8 gives world 8/6 + 1 = 2 and position 8 % 6 = 2, shown as "2-2".
                var worldNumber = Level/6 + 1;
                var levelNumber = Level%6;
            
                _number.GetComponent<TextMesh>().text = worldNumber + "-" + levelNumber;
                _number.SetActive(true);
            }

            if (Level%6 != 0)
            {
                if (Level <= Save.UnlockedLevels - 1)
                    {
                        newButtonAction = GuiSprite.ButtonActions.SelectLevelOnMap;
                        // The sprite name ends with the star count that
                        // Main.GetStarsCountFromProgress derives from progress.
                        _sprite.GetComponent<tk2dSprite>().SetSprite("level_on_map_ground_complete_" + Main.GetStarsCountFromProgress(progress));
                    }
                    else
                    {
                        newButtonAction = GuiSprite.ButtonActions.None;
                        _sprite.GetComponent<tk2dSprite>().SetSprite("level_on_map_ground_locked");
                    }
            }
        
            _sprite.GetComponent<GuiSprite>().ButtonAction = newButtonAction;
        
            // Registration changes only on a transition, so rebuilds with unchanged clickability
            // neither add nor remove the sprite again. Either way the colour is reset to the
            // unfocused look.
            if (newButtonAction != oldButtonAction)
            {
                if (newButtonAction == GuiSprite.ButtonActions.None)
                {
                    Main.GuiButtons.Remove(_sprite.gameObject);
                    _sprite.GetComponent<tk2dSprite>().color = _sprite.GetComponent<GuiSprite>().ButtonColorUnfocused;
                }
                else if (newButtonAction != GuiSprite.ButtonActions.None)
                {
                    GuiSprite.RememberAsButton(_sprite.gameObject);
                    _sprite.GetComponent<tk2dSprite>().color = _sprite.GetComponent<GuiSprite>().ButtonColorUnfocused;
                }
            }
        }
        
        /// <summary>
        /// For LevelShift 0 to 5, returns the smallest index at or above the scroll level whose
        /// remainder modulo 6 equals LevelShift. Example: scroll level 10 gives dif 4; with
        /// LevelShift 2, actShift becomes 8 and the result is 10 - 4 + 8 = 14, while LevelShift 5
        /// gives 11.
        /// </summary>
        private int GetLevelNumber()
        {
            var scrollingLevelNumber = GetScrollingLevelNumber();
            var dif = scrollingLevelNumber%6;
            var actShift = LevelShift;
            if (actShift < dif)
            {
                actShift += 6;
            }
            return scrollingLevelNumber - dif + actShift;
        }

        private float GetY()
        {
            // The spacing of 0.29 per level matches the divisor in GetScrollingLevelNumber, so
            // scrolling by one level moves by exactly one slot spacing; level 0 sits at 0.4.
            return 0.4f + 0.29f*Level;
        }
    
        private float GetX()
        {
            const float x1 = 0.175f;
            const float x2 = 0.275f;
            const float x3 = 0.34f;
        
            // X follows a zigzag that repeats every 12 levels: 0 at indices 0 and 6, rising to x3
            // at 3 and falling back, then the mirror image to the left for 7–11. Example: Level 15
            // gives 3, so 0.34.
            var levelInCycle = Level%12;
            if (levelInCycle == 1 || levelInCycle == 5)
            {
                return x1;
            }
            if (levelInCycle == 2 || levelInCycle == 4)
            {
                return x2;
            }
            if (levelInCycle == 3)
            {
                return x3;
            }
            if (levelInCycle == 7 || levelInCycle == 11)
            {
                return -x1;
            }
            if (levelInCycle == 8 || levelInCycle == 10)
            {
                return -x2;
            }
            if (levelInCycle == 9)
            {
                return -x3;
            }
            return 0f;
        }

        private static int GetScrollingLevelNumber()
        {
            // Converts the vertical scroll into a level index at 0.29 per level, truncated; e.g. y
            // = 2.0 gives about 6.9, so 6.
            return (int)(Main.GuiLevelMap.GetComponent<GuiScroll>().ScrollingPosition.y / 0.29f);
        }
    }
}
