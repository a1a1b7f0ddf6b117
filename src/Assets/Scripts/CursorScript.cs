/*
 * Moves a cursor object to the mouse position every frame. Static helpers switch the shared GUI
 * cursor between its Standard and Pressed child sprites, or fade both to half alpha. The helpers
 * do anything only on PC builds.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class CursorScript: MonoBehaviour
    {
        private static readonly Color _colorCursorNormal = new Color(1f, 1f, 1f, 1f);
        private static readonly Color _colorCursorTransparent = new Color(1f, 1f, 1f, 0.5f);

        private Transform _transform;
        void Start()
        {
            _transform = transform;
            ChangePosition();
        }

        void Update()
        {
            ChangePosition();
        }

        private void ChangePosition()
        {
            // The mouse's screen position is converted to world space, and z is then set to −298
            // to fix the cursor's depth.
            Vector3 worldPosition = Camera.main.ScreenToWorldPoint(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
            _transform.position = new Vector3(worldPosition.x, worldPosition.y, -298);
        }

        /// <summary>
        /// Keeps exactly one of the two children active.
        /// </summary>
        public static void ChangeCursorIcon(bool pressed)
        {
            if (CursorExists())
            {
                if (pressed)
                {
                    Main.GuiCursor.transform.FindChild("Pressed").gameObject.SetActive(true);
                    Main.GuiCursor.transform.FindChild("Standard").gameObject.SetActive(false);
                }
                else
                {
                    Main.GuiCursor.transform.FindChild("Standard").gameObject.SetActive(true);
                    Main.GuiCursor.transform.FindChild("Pressed").gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Sets both children to the same color, so switching icons with ChangeCursorIcon keeps the
        /// same alpha.
        /// </summary>
        public static void ChangeCursorTransparency(bool transparent)
        {
            if (CursorExists())
            {
                if (transparent)
                {
                    Main.GuiCursor.transform.FindChild("Pressed").GetComponent<tk2dSprite>().color = _colorCursorTransparent;
                    Main.GuiCursor.transform.FindChild("Standard").GetComponent<tk2dSprite>().color = _colorCursorTransparent;
                }
                else
                {
                    Main.GuiCursor.transform.FindChild("Pressed").GetComponent<tk2dSprite>().color = _colorCursorNormal;
                    Main.GuiCursor.transform.FindChild("Standard").GetComponent<tk2dSprite>().color = _colorCursorNormal;
                }
            }
        }

        /// <summary>
        /// Returns true only when Main.PcBuild reports a PC build.
        /// </summary>
        private static bool CursorExists()
        {
            if (Main.PcBuild())
            {
                return true;
            }
            return false;
        }
    }
}
