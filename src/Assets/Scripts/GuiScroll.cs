/*
 * Holds a 2D scroll position clamped to a rectangle, plus an optional inertial speed.
 * SetScrollSpeed starts a glide, and StopScrolling cancels it. Update applies the glide each frame
 * and decays it by ScrollingSlowing until its magnitude is 0.01 or less. Update moves through
 * SetScrollPosition, so a glide never leaves the bounds, and GuiLevel reads ScrollingPosition.y to
 * pick the levels it shows.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Scripts
{
    public class GuiScroll : MonoBehaviour
    {
        public const float MinScrollForButtonLock = 0.04f;
        
        [FormerlySerializedAs("Scrolling_min_position")] public Vector2 ScrollingMinPosition = new Vector2(0f,0f);
        /// <summary>
        /// The defaults allow only vertical scrolling from 0 to 1; the X range is a single point.
        /// </summary>
        [FormerlySerializedAs("Scrolling_max_position")] public Vector2 ScrollingMaxPosition = new Vector2(0f,1f);

        [FormerlySerializedAs("Scrolling_position")] public Vector2 ScrollingPosition =  new Vector2();

        [FormerlySerializedAs("Scrolling_GUI_koef_width")] public Vector2 ScrollingGuiKoefWidth = new Vector2(1f,-1f);
        [FormerlySerializedAs("Scrolling_GUI_koef_height")] public Vector2 ScrollingGuiKoefHeight = new Vector2(0f,0f);
        
        [FormerlySerializedAs("Scrolling_power")] public Vector2 ScrollingPower = new Vector2(1f,1f);
        [FormerlySerializedAs("Scrolling_tap_release_acceleration")] public Vector2 ScrollingTapReleaseAcceleration = new Vector2(1f,1f);
        [FormerlySerializedAs("Scrolling_slowing")] public Vector2 ScrollingSlowing = new Vector2(1f,1f);
        
        [FormerlySerializedAs("Clickable_area_x_by_width")] public float ClickableAreaXByWidth = 0.5f;
        [FormerlySerializedAs("Clickable_area_y_by_height")] public float ClickableAreaYByHeight = 0.5f;
        
        [FormerlySerializedAs("Clickable_area_x_by_height")] public float ClickableAreaXByHeight;
        [FormerlySerializedAs("Clickable_area_y_by_width")] public float ClickableAreaYByWidth;

        [FormerlySerializedAs("Clickable_area_x_size_by_width")] public float ClickableAreaXSizeByWidth = 1f;
        [FormerlySerializedAs("Clickable_area_y_size_by_height")] public float ClickableAreaYSizeByHeight = 1f;

        [FormerlySerializedAs("Clickable_area_x_size_by_height")] public float ClickableAreaXSizeByHeight;
        [FormerlySerializedAs("Clickable_area_y_size_by_width")] public float ClickableAreaYSizeByWidth;


        /// <summary>
        /// A speed magnitude at or below this ends the glide and zeroes the speed.
        /// </summary>
        private const float StopScrollingSpeed = 0.01f;
        private Vector2 _scrollingSpeed = new Vector2(0f, 0f);

        //Animated Scrolling
        public const int TapLastScrollingPositionCount = 4;
        public const float MinSpeedToStopTapWhenScrolling = 15f;

        private void Start()
        {
        }

        private void Update()
        {
            // Unscaled delta time keeps the glide running at the same rate when Time.timeScale is
            // changed or set to zero.
            if (_scrollingSpeed.magnitude > StopScrollingSpeed)
            {
                SetScrollPosition(ScrollingPosition.x + _scrollingSpeed.x * Time.unscaledDeltaTime, ScrollingPosition.y + _scrollingSpeed.y * Time.unscaledDeltaTime);
                // Each frame removes speed × ScrollingSlowing × dt per axis, an approximate
                // exponential decay; e.g. slowing 1 at 60 fps keeps about 98.3% of the speed per
                // frame.
                _scrollingSpeed -= new Vector2(_scrollingSpeed.x * ScrollingSlowing.x * Time.unscaledDeltaTime, _scrollingSpeed.y * ScrollingSlowing.y * Time.unscaledDeltaTime);
            }
            else
            {
                _scrollingSpeed = new Vector2(0f,0f);
            }
        }

        public const float MouseWheelScrollingKoef = 0.33f;

        public void SetScrollSpeed(float speedX, float speedY)
        {
            // ScrollingPower scales the input per axis, and a later call replaces any glide still
            // running instead of adding to it.
            _scrollingSpeed = new Vector2(speedX * ScrollingPower.x, speedY * ScrollingPower.y);
        }

        public void SetScrollPosition(float positionX, float positionY)
        {
            var scrollingPositionX = positionX;
            var scrollingPositionY = positionY;

            // Each axis is clamped separately; e.g. with the default bounds, (0.2, 1.3) becomes
            // (0, 1).
            if (scrollingPositionX < ScrollingMinPosition.x)
            {
                scrollingPositionX = ScrollingMinPosition.x;
            }
            else
                if (scrollingPositionX > ScrollingMaxPosition.x)
                {
                    scrollingPositionX = ScrollingMaxPosition.x;
                }
            if (scrollingPositionY < ScrollingMinPosition.y)
            {
                scrollingPositionY = ScrollingMinPosition.y;
            }
            else
                if (scrollingPositionY > ScrollingMaxPosition.y)
                {
                    scrollingPositionY = ScrollingMaxPosition.y;
                }
            ScrollingPosition = new Vector2(scrollingPositionX, scrollingPositionY);
        }

        public void StopScrolling()
        {
            _scrollingSpeed = new Vector2(0f, 0f);
        }
    }
}
