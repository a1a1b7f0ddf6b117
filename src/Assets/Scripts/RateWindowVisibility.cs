/*
 * Slides the rate window down from its start height to its resting height and fades in a dark
 * background over a fixed time. Start applies the initial, fully hidden pose, and Update then
 * moves the animation forward each frame until it finishes. Progress is driven by unscaled time,
 * so the animation still runs when Time.timeScale is zero.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class RateWindowVisibility : MonoBehaviour
    {
        public const float StartY = 1f;
        public const float EndY = 0f;

        /// <summary>
        /// Duration in seconds; progress reaches 1 once the accumulated time equals this value.
        /// </summary>
        private const float MaxVisibilityTime = 0.35f;

        //visibility progress is between 0f and 1f; other variables depends on it
        public float VisibilityProgress = 0f;

        /// <summary>
        /// Elapsed animation time, clamped to MaxVisibilityTime so progress never goes past 1.
        /// </summary>
        private float _visibilityTime = 0f;

        private GuiSpriteParent _windowScript;
        private tk2dSprite _backgroundSprite;

        private readonly Color _backgroundEndColor = new Color(0f, 0f, 0f, 0.78125f);

        // Use this for initialization
        void Start()
        {
            _windowScript = transform.Find("Window").GetComponent<GuiSpriteParent>();
            _backgroundSprite = transform.Find("GUI_Background").GetComponent<tk2dSprite>();

            ChangeVisibility();
        }
        
        // Update is called once per frame
        void Update()
        {
            // After the clamp, this check fails, so the window stops updating once it is fully
            // shown.
            if (_visibilityTime < MaxVisibilityTime)
            {
                _visibilityTime += Time.unscaledDeltaTime;
                if (_visibilityTime >= MaxVisibilityTime)
                {
                    _visibilityTime = MaxVisibilityTime;
                }

                ChangeVisibility();
            }
        }

        private void ChangeVisibility()
        {
            // Both positions and the alpha are interpolated linearly. For example, at 0.175 s
            // progress is 0.5, Y is 0.5 and background alpha is about 0.39.
            VisibilityProgress = _visibilityTime / MaxVisibilityTime;

            _windowScript.YByHeight = StartY + (EndY - StartY) * VisibilityProgress;
            _windowScript.ColliderYByHeight = StartY + (EndY - StartY) * VisibilityProgress;
            _backgroundSprite.color = new Color(_backgroundEndColor.r, _backgroundEndColor.g, _backgroundEndColor.b, _backgroundEndColor.a * VisibilityProgress);
        }
    }
}
