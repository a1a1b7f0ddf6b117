/*
 * Plays a timed logo intro. A clock advances while no splash screen is showing, and each frame
 * Animate compares it with seven key times. At each key a one-shot step shows or hides child
 * sprites and plays a sound. Between consecutive keys, children are moved, scaled or clipped in
 * proportion to the elapsed fraction of that segment. At the seventh key StopCinematic opens the
 * start screen and destroys this object.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class CinematicIntro : MonoBehaviour
    {
        /// <summary>
        /// Seconds of intro played so far. It stops advancing while the splash screen shows and
        /// after stopping.
        /// </summary>
        private float _animationTime;
        private const int FrameCount = 7;
        /// <summary>
        /// Key times in seconds, in ascending order. Segment i runs from key i to key i+1, so the
        /// last entry only closes segment 5 and triggers the stop.
        /// </summary>
        private readonly float[] _animationsStartTime = new[] { 0.5f, 0.65f, 0.8f, 1.6f, 2.4f, 2.6f, 3f };
        /// <summary>
        /// One flag per key, so each one-shot step fires once. Keys are checked in order, so a long
        /// frame can fire several in one call.
        /// </summary>
        private readonly bool[] _animationsStarted = new bool[FrameCount];

        private bool _stopped;
        private Transform _transform;

        void Start()
        {
            _transform = transform;
            for (int i = 0; i < FrameCount; i++)
            {
                _animationsStarted[i] = false;
            }
            Animate();
        }

        void Update()
        {
            if (!Main.ShowingSplashScreen() && !_stopped)
            {
                _animationTime += Time.deltaTime;
            }
            Animate();
        }

        /// <summary>
        /// The first pass handles the one-shot steps and the second the continuous segments 0 to 4.
        /// Segment progress is t = (time − key i)/(key i+1 − key i), from 0 to 1, with both ends
        /// inclusive.
        /// </summary>
        private void Animate()
        {
            int i = 0;

            i = 0;
            if (!_animationsStarted[i] && _animationTime >= _animationsStartTime[i])
            {
                // Logo_Text starts 10 units up, and segment 0 slides it down to 0.
                _transform.FindChild("Logo_Text").localPosition = new Vector3(0f, 10f, -250f);
                _transform.FindChild("Logo_Text").gameObject.SetActive(true);
                _animationsStarted[i] = true;
                Sound.PlaySound(Sound.SoundType.Swing_2);
            }

            i = 1;
            if (!_animationsStarted[i] && _animationTime >= _animationsStartTime[i])
            {
                _transform.FindChild("Logo_Text").localPosition = new Vector3(0f, 0f, -250f);
                _transform.FindChild("Logo_Text").localScale = new Vector3(1,1,1);

                _transform.FindChild("Logo_Gamepad").localPosition = new Vector3(0f, -10f, -250f);
                _transform.FindChild("Logo_Gamepad").gameObject.SetActive(true);
                _animationsStarted[i] = true;
                Sound.PlaySound(Sound.SoundType.Swing_1);
            }

            i = 2;
            if (!_animationsStarted[i] && _animationTime >= _animationsStartTime[i])
            {
                _transform.FindChild("Logo_Gamepad").localPosition = new Vector3(0f, 0f, -250f);
                _transform.FindChild("Logo_Gamepad").localScale = new Vector3(1, 1, 1);
                // Key 2 replaces the text and gamepad parts with Logo_Full and shows Logo_Lighted
                // at z −255 instead of −250.
                _transform.FindChild("Logo_Full").localPosition = new Vector3(0f, 0f, -250f);

                _transform.FindChild("Logo_Text").gameObject.SetActive(false);
                _transform.FindChild("Logo_Gamepad").gameObject.SetActive(false);
                _transform.FindChild("Logo_Full").gameObject.SetActive(true);

                _transform.FindChild("Logo_Lighted").localPosition = new Vector3(0f, 0f, -255f);
                _transform.FindChild("Logo_Full").localPosition = new Vector3(0f, 0f, -250f);
                _transform.FindChild("Logo_Lighted").gameObject.SetActive(true);
                _transform.FindChild("Logo_Gamepad").localPosition = new Vector3(0f, 0f, -255f);

                _animationsStarted[i] = true;
                Sound.PlaySound(Sound.SoundType.Niceplay_clash);
            }

            i = 3;
            if (!_animationsStarted[i] && _animationTime >= _animationsStartTime[i])
            {
                _animationsStarted[i] = true;
            }

            i = 4;
            if (!_animationsStarted[i] && _animationTime >= _animationsStartTime[i])
            {
                _transform.FindChild("Logo_Lighted").gameObject.SetActive(false);
                _animationsStarted[i] = true;
                Sound.PlaySound(Sound.SoundType.Swing_1);
            }

            i = 5;
            if (!_animationsStarted[i] && _animationTime >= _animationsStartTime[i])
            {
                _transform.FindChild("Logo_Full").gameObject.SetActive(false);
                _animationsStarted[i] = true;
            }

            i = 6;
            if (!_animationsStarted[i] && _animationTime >= _animationsStartTime[i])
            {
                // Destroy is deferred to the end of the frame, so the rest of this call still
                // runs, and the flag is set afterwards.
                StopCinematic();
                _animationsStarted[i] = true;
            }

            i = 0;
            if (_animationTime >= _animationsStartTime[i] && _animationTime <= _animationsStartTime[i+1])
            {
                // Example: at 0.575 s, t = 0.075/0.15 = 0.5, so y = 10 × 0.5 = 5 and the y-scale
                // is 2 − 0.5 = 1.5. The text settles from y 10 to 0 and from scale 2 to 1.
                _transform.FindChild("Logo_Text").localPosition = new Vector3(0f, 10f * (1-((_animationTime - _animationsStartTime[i]) / (_animationsStartTime[i+1] - _animationsStartTime[i]))), -250f);
                _transform.FindChild("Logo_Text").localScale = new Vector3(1, 2 - 1*(_animationTime - _animationsStartTime[i]) / (_animationsStartTime[i + 1] - _animationsStartTime[i]), 1);
            }

            i = 1;
            if (_animationTime >= _animationsStartTime[i] && _animationTime <= _animationsStartTime[i + 1])
            {
                _transform.FindChild("Logo_Gamepad").localPosition = new Vector3(0f, -10f * (1 - ((_animationTime - _animationsStartTime[i]) / (_animationsStartTime[i + 1] - _animationsStartTime[i]))), -250f);
                _transform.FindChild("Logo_Gamepad").localScale = new Vector3(1, 2 - 1 * (_animationTime - _animationsStartTime[i]) / (_animationsStartTime[i + 1] - _animationsStartTime[i]), 1);
            }

            i = 2;
            if (_animationTime >= _animationsStartTime[i] && _animationTime <= _animationsStartTime[i + 1])
            {
                float changePercent = ((_animationTime - _animationsStartTime[i]) / (_animationsStartTime[i + 1] - _animationsStartTime[i]));
                // From 0.8 to 1.6 s a clip window 0.15 wide sweeps Logo_Lighted from left to
                // right. At 1.2 s it starts at x 0.5.
                _transform.FindChild("Logo_Lighted").GetComponent<tk2dClippedSprite>().ClipRect = new Rect(changePercent, 0, 0.15f, 1);
            }

            i = 3;
            if (_animationTime >= _animationsStartTime[i] && _animationTime <= _animationsStartTime[i + 1])
            {
                // From 1.6 to 2.4 s the window sweeps back, its left edge moving from 0.85 to
                // −0.15.
                float changePercent = 1 - ((_animationTime - _animationsStartTime[i]) / (_animationsStartTime[i + 1] - _animationsStartTime[i]));
                _transform.FindChild("Logo_Lighted").GetComponent<tk2dClippedSprite>().ClipRect = new Rect(changePercent - 0.15f, 0, 0.15f, 1);
            }

            i = 4;
            if (_animationTime >= _animationsStartTime[i] && _animationTime <= _animationsStartTime[i + 1])
            {
                // From 2.4 to 2.6 s Logo_Full rises from y 0 to 10 and stretches from y-scale 1 to
                // 2. At 2.5 s, y is 5 and the scale is 1.5. It is hidden at 2.6 s.
                _transform.FindChild("Logo_Full").localPosition = new Vector3(0f, 10f - (10f * (1 - ((_animationTime - _animationsStartTime[i]) / (_animationsStartTime[i + 1] - _animationsStartTime[i])))), -250f);
                _transform.FindChild("Logo_Full").localScale = new Vector3(1, 1f + 1 * (_animationTime - _animationsStartTime[i]) / (_animationsStartTime[i + 1] - _animationsStartTime[i]), 1);
            }
        }

        /// <summary>
        /// Stops the clock, hands over to the start screen and removes the intro. Being public, it
        /// can also be called from outside to end the intro early.
        /// </summary>
        public void StopCinematic()
        {
            _stopped = true;
            Main.ShowStartScreen();
            Destroy(gameObject);
        }
    }
}
