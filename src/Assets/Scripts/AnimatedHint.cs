/*
 * Runs a looping on-screen tutorial animation that moves, scales and fades child objects named
 * "Cursor", "Spell", "Explosion", "Text", "Rated" and "Unrated" under this object. A per-instance
 * hint type picks one of four scripted sequences, each described by an array of ascending phase
 * end times in seconds. Every frame On_Update advances a timer and wraps it at the last entry of
 * the selected array. ChangeAnimation then finds the phase the timer falls in and sets the
 * children's absolute positions, scales, sprites and alphas from the progress within that phase.
 * Target points are converted from screen fractions to world space each frame, so the hint follows
 * the current camera and screen size.
 */
namespace Assets.Scripts {
    using UnityEngine;

    /// <summary>
    /// Needs Camera.main to exist and the expected child objects under this transform; FindChild is
    /// looked up again for every property written, so any rename in the hierarchy breaks the
    /// matching branch at run time.
    /// </summary>
    public class AnimatedHint : MonoBehaviour {
        /// <summary>
        /// Selects both the branch ChangeAnimation runs and the array MaxAnimation reads; an added
        /// value needs a case in both switches.
        /// </summary>
        public enum HintType { ThrowFireball, CastPyroblast, CastFrostblast, RateGame }

        /// <summary>
        /// Phase counts used by MaxAnimation to index the last element of each step array, so each
        /// one must equal the length of its matching array below.
        /// </summary>
        const int AnimationStepsCountThrowFireballs = 5;
        const int AnimationStepsCountCastPyroblast = 6;
        const int AnimationStepsCountCastFrostblast = 6;
        const int AnimationStepsCountRateGame = 4;

        /// <summary>
        /// Public so it is serialized and set per instance; it is read every frame, so changing it
        /// at run time switches sequence on the next frame, with the timer still measured against
        /// the new cycle length.
        /// </summary>
        public HintType TypeOfHint;
        /// <summary>
        /// Seconds elapsed in the current cycle, kept in the range [0, cycle length) by the wrap in
        /// On_Update.
        /// </summary>
        float animation;
        /// <summary>
        /// Cumulative end times of the fireball phases: fade in until 0.5, press until 0.525, drag
        /// until 0.9, fly until 1.8, then stay hidden until 3, which is the full cycle length.
        /// </summary>
        float[] animationStepsThrowFireballs = new float[] { 0.5f, 0.525f, 0.9f, 1.8f, 3 };
        /// <summary>
        /// Pyroblast phase ends: fade in, press and grow the spell, drag, fly to the explosion
        /// point, explode, then stay hidden until 4 seconds.
        /// </summary>
        float[] animationStepsCastPyroblast = new float[] { 0.5f, 1.5f, 1.75f, 2, 3, 4 };
        /// <summary>
        /// Frostblast phase ends; the third phase, 0.675 to 1.2, is the curved drag computed with
        /// cosine and sine in ChangeAnimation.
        /// </summary>
        float[] animationStepsCastFrostblast = new float[] { 0.5f, 0.675f, 1.2f, 1.45f, 2.5f, 3.5f };
        /// <summary>
        /// Rate phase ends: slide the cursor right, hold it pressed, slide it back, then fade the
        /// rated sprite out by 2.5 seconds.
        /// </summary>
        float[] animationStepsRateGame = new float[] { 0.5f, 1.25f, 1.75f, 2.5f };

        /// <summary>
        /// Resets the cycle and applies one step at once, so the children take a pose as soon as
        /// the component starts rather than only from its first Update.
        /// </summary>
        void Start() {
            animation = 0;
            On_Update();
        }

        /// <summary>
        /// Unity's per-frame hook; all of the work happens in On_Update so that Start can share it.
        /// </summary>
        void Update() { On_Update(); }
        /// <summary>
        /// Order matters: the timer must be advanced and wrapped before ChangeAnimation reads it,
        /// or a frame could fall past the last phase and match no block.
        /// </summary>
        void On_Update() {
            animation += Time.deltaTime;
            // Subtracting the cycle length instead of setting zero keeps the overshoot. For a
            // 3-second fireball cycle, 2.98 plus a 0.05 frame gives 3.03, which wraps to 0.03, so
            // the loop stays in step with real time.
            if (animation >= MaxAnimation()) {
                animation -= MaxAnimation();
            }
            ChangeAnimation();
        }
        
        /// <summary>
        /// Each case walks its step array as a chain of half-open intervals [previous end, this
        /// end), starting at 0. For a timer inside [0, cycle length), only the block whose interval
        /// contains it runs. Every block writes absolute values derived from delta rather than
        /// increments, so a long frame that skips a short phase still lands in a consistent pose.
        /// </summary>
        void ChangeAnimation() {
            // The y value here is a fraction of the screen width, not the height, so this point
            // sits a quarter of the width up from the bottom whatever the aspect ratio.
            var screenCenter = (Vector2) Camera.main.ScreenToWorldPoint(new Vector2(Screen.width * 0.5f, Screen.width * 0.25f));
            // Unlike the others, this start point uses a height fraction for y: 8% of the width
            // across and 22% of the height up, near the lower left.
            var screenCenterDeviation = (Vector2) Camera.main.ScreenToWorldPoint(new Vector2(Screen.width * 0.08f, Screen.height * 0.22f));
            // The press, explosion and destination points all lie on the vertical centre line, at
            // 0.55, 0.85 and 1.5 screen widths up; 1.5 widths can be above the top of the screen,
            // so the fireball flies off screen.
            var pressPoint = (Vector2) Camera.main.ScreenToWorldPoint(new Vector2(Screen.width * 0.5f, Screen.width * 0.55f));
            var explosionPoint = (Vector2) Camera.main.ScreenToWorldPoint(new Vector2(Screen.width * 0.5f, Screen.width * 0.85f));
            var destinationPoint = (Vector2) Camera.main.ScreenToWorldPoint(new Vector2(Screen.width * 0.5f, Screen.width * 1.5f));
            // Passed to the text's GuiSprite as XByWidth and YByWidth in the pyroblast case; it is
            // not converted through the camera.
            var textAnchor = new Vector2(0.5f, 0.4f);
            // The rate points are offset from the screen middle by fractions of the width. The
            // spell sits 0.1 width above centre, its destination is at 71% of the width on the
            // same height, and the cursor rests 0.025 width above centre.
            var ratedSpell = (Vector2) Camera.main.ScreenToWorldPoint(new Vector2(Screen.width * 0.5f, Screen.height * 0.5f + Screen.width * 0.1f));
            var ratedSpellDestination = (Vector2) Camera.main.ScreenToWorldPoint(new Vector2(Screen.width * 0.71f, Screen.height * 0.5f + Screen.width * 0.1f));
            var ratedCursor = (Vector2) Camera.main.ScreenToWorldPoint(new Vector2(Screen.width * 0.5f, Screen.height * 0.5f + Screen.width * 0.025f));
            
            // The two points bound the current phase and start at 0. Each block first shifts the
            // old end into firstAnimationPoint, so the intervals tile the cycle without gaps.
            float firstAnimationPoint = 0;
            float secondAnimationPoint = 0;
            float delta = 0;
            switch (TypeOfHint)
            {
                case HintType.ThrowFireball:
                    firstAnimationPoint = secondAnimationPoint;
                    secondAnimationPoint = animationStepsThrowFireballs[0];
                    if (animation >= firstAnimationPoint && animation < secondAnimationPoint)
                    {
                        // Normalised progress through the phase, from 0 at its start toward 1 at
                        // its end. For example, a timer at 0.25 in the first fireball phase [0,
                        // 0.5) gives 0.5.
                        delta = (animation - firstAnimationPoint) / (secondAnimationPoint - firstAnimationPoint);
                        // The cursor shrinks from 3 times its size to normal as it appears: delta
                        // 0 gives 3, delta 0.5 gives 2, and delta 1 gives 1.
                        transform.FindChild("Cursor").localScale = Vector3.one * (1 + 2 * (1 - delta));
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.95f * delta);
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_standard");
                        // Cursor at z -132 is drawn in front of the spell at -131.
                        transform.FindChild("Cursor").position = new Vector3(screenCenter.x, screenCenter.y, -132);
                        transform.FindChild("Spell").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                        transform.FindChild("Spell").position = new Vector3(screenCenter.x, screenCenter.y, -131);
                    }

                    firstAnimationPoint = secondAnimationPoint;
                    secondAnimationPoint = animationStepsThrowFireballs[1];
                    // This phase lasts only 0.025 seconds, often shorter than one frame; then it
                    // is skipped, and the drag phase's absolute values still give the pressed
                    // pose.
                    if (animation >= firstAnimationPoint && animation < secondAnimationPoint)
                    {
                        delta = (animation - firstAnimationPoint) / (secondAnimationPoint - firstAnimationPoint);
                        transform.FindChild("Cursor").localScale = Vector3.one * 1;
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.95f);
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_pressed");
                        transform.FindChild("Cursor").position = new Vector3(screenCenter.x, screenCenter.y, -132);
                        transform.FindChild("Spell").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, delta * 0.75f);
                        transform.FindChild("Spell").position = new Vector3(screenCenter.x, screenCenter.y, -131);
                    }

                    firstAnimationPoint = secondAnimationPoint;
                    secondAnimationPoint = animationStepsThrowFireballs[2];
                    if (animation >= firstAnimationPoint && animation < secondAnimationPoint)
                    {
                        delta = (animation - firstAnimationPoint) / (secondAnimationPoint - firstAnimationPoint);
                        transform.FindChild("Cursor").localScale = Vector3.one * 1;
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.95f);
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_pressed");
                        // Linear move of the cursor from screenCenter to pressPoint; the spell
                        // gets the same position so it appears dragged under the cursor.
                        transform.FindChild("Cursor").position = new Vector3(screenCenter.x + (pressPoint.x - screenCenter.x) * delta, screenCenter.y + (pressPoint.y - screenCenter.y) * delta, -132);
                        transform.FindChild("Spell").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.75f);
                        transform.FindChild("Spell").position = new Vector3(screenCenter.x + (pressPoint.x - screenCenter.x) * delta, screenCenter.y + (pressPoint.y - screenCenter.y) * delta, -131);
                    }

                    firstAnimationPoint = secondAnimationPoint;
                    secondAnimationPoint = animationStepsThrowFireballs[3];
                    if (animation >= firstAnimationPoint && animation < secondAnimationPoint)
                    {
                        delta = (animation - firstAnimationPoint) / (secondAnimationPoint - firstAnimationPoint);
                        transform.FindChild("Cursor").localScale = Vector3.one * (1 + 0.25f * delta);
                        // After release the cursor grows to 1.25 times its size while fading from
                        // 0.95 to 0 alpha.
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, (1 - delta) * 0.95f);
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_standard");
                        transform.FindChild("Cursor").position = new Vector3(pressPoint.x, pressPoint.y, -132);
                        // Raising delta to the fourth power keeps the spell bright for most of its
                        // flight: at delta 0.5 its alpha is (1 - 0.0625) * 0.75, about 0.70, and
                        // it only drops sharply near the end.
                        transform.FindChild("Spell").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, (1 - Mathf.Pow(delta, 4)) * 0.75f);
                        // The spell flies from pressPoint to destinationPoint, and its z moves to
                        // -132, the same depth as the cursor.
                        transform.FindChild("Spell").position = new Vector3(pressPoint.x + (destinationPoint.x - pressPoint.x) * delta, pressPoint.y + (destinationPoint.y - pressPoint.y) * delta, -132);
                    }

                    firstAnimationPoint = secondAnimationPoint;
                    secondAnimationPoint = animationStepsThrowFireballs[4];
                    // The remaining time until the cycle ends holds both sprites fully transparent
                    // as a pause before the loop restarts.
                    if (animation >= firstAnimationPoint && animation < secondAnimationPoint)
                    {
                        delta = (animation - firstAnimationPoint) / (secondAnimationPoint - firstAnimationPoint);
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                        transform.FindChild("Spell").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                    }
                    break;

                case HintType.CastPyroblast:
                    firstAnimationPoint = secondAnimationPoint;
                    secondAnimationPoint = animationStepsCastPyroblast[0];
                    // The anchor and depth are set on every frame in this case, outside any phase
                    // block, so the text stays placed whichever phase runs.
                    transform.FindChild("Text").GetComponent<TextMesh>().GetComponent<GuiSprite>().XByWidth = textAnchor.x;
                    transform.FindChild("Text").GetComponent<TextMesh>().GetComponent<GuiSprite>().YByWidth = textAnchor.y;
                    // Only z is replaced, with -133, putting the text in front of the cursor at
                    // -132; x and y keep whatever the GuiSprite anchoring produced.
                    transform.FindChild("Text").position = new Vector3(transform.FindChild("Text").position.x, transform.FindChild("Text").position.y, -133);
                    if (animation >= firstAnimationPoint && animation < secondAnimationPoint)
                    {
                        delta = (animation - firstAnimationPoint) / (secondAnimationPoint - firstAnimationPoint);
                        transform.FindChild("Cursor").localScale = Vector3.one * (1 + 2 * (1 - delta));
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.95f * delta);
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_standard");
                        transform.FindChild("Cursor").position = new Vector3(screenCenter.x, screenCenter.y, -132);
                        transform.FindChild("Spell").localScale = Vector3.one * 0.5f;
                        transform.FindChild("Spell").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                        transform.FindChild("Spell").position = new Vector3(screenCenter.x, screenCenter.y, -131);
                        transform.FindChild("Explosion").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                        // The text keeps the RGB of Main.ColorHintText and scales only its alpha,
                        // fading in together with the cursor.
                        transform.FindChild("Text").GetComponent<TextMesh>().color = new Color(Main.ColorHintText.r, Main.ColorHintText.g, Main.ColorHintText.b, Main.ColorHintText.a * delta);
                    }

                    firstAnimationPoint = secondAnimationPoint;
                    secondAnimationPoint = animationStepsCastPyroblast[1];
                    if (animation >= firstAnimationPoint && animation < secondAnimationPoint)
                    {
                        delta = (animation - firstAnimationPoint) / (secondAnimationPoint - firstAnimationPoint);
                        transform.FindChild("Cursor").localScale = Vector3.one * 1;
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.95f);
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_pressed");
                        transform.FindChild("Cursor").position = new Vector3(screenCenter.x, screenCenter.y, -132);
                        // The spell grows from half size to full while it fades in: delta 0 gives
                        // 1 - 0.5 = 0.5, and delta 1 gives 1.
                        transform.FindChild("Spell").localScale = Vector3.one * (1 + -0.5f * (1 - delta));
                        transform.FindChild("Spell").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, delta * 0.75f);
                        transform.FindChild("Spell").position = new Vector3(screenCenter.x, screenCenter.y, -131);
                        transform.FindChild("Explosion").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                        transform.FindChild("Text").GetComponent<TextMesh>().color = new Color(Main.ColorHintText.r, Main.ColorHintText.g, Main.ColorHintText.b, Main.ColorHintText.a);
                    }

                    firstAnimationPoint = secondAnimationPoint;
                    secondAnimationPoint = animationStepsCastPyroblast[2];
                    if (animation >= firstAnimationPoint && animation < secondAnimationPoint)
                    {
                        delta = (animation - firstAnimationPoint) / (secondAnimationPoint - firstAnimationPoint);
                        transform.FindChild("Cursor").localScale = Vector3.one * 1;
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.95f);
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_pressed");
                        // Drag phase of 0.25 seconds from screenCenter to pressPoint; the spell
                        // follows the cursor at the same x and y.
                        transform.FindChild("Cursor").position = new Vector3(screenCenter.x + (pressPoint.x - screenCenter.x) * delta, screenCenter.y + (pressPoint.y - screenCenter.y) * delta, -132);
                        transform.FindChild("Spell").localScale = Vector3.one * 1;
                        transform.FindChild("Spell").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.75f);
                        transform.FindChild("Spell").position = new Vector3(screenCenter.x + (pressPoint.x - screenCenter.x) * delta, screenCenter.y + (pressPoint.y - screenCenter.y) * delta, -131);
                        transform.FindChild("Explosion").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                        transform.FindChild("Text").GetComponent<TextMesh>().color = new Color(Main.ColorHintText.r, Main.ColorHintText.g, Main.ColorHintText.b, Main.ColorHintText.a);
                    }

                    firstAnimationPoint = secondAnimationPoint;
                    secondAnimationPoint = animationStepsCastPyroblast[3];
                    if (animation >= firstAnimationPoint && animation < secondAnimationPoint) {
                        delta = (animation - firstAnimationPoint) / (secondAnimationPoint - firstAnimationPoint);
                        transform.FindChild("Cursor").localScale = Vector3.one * 1;
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.95f);
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_standard");
                        transform.FindChild("Cursor").position = new Vector3(pressPoint.x, pressPoint.y, -132);
                        transform.FindChild("Spell").localScale = Vector3.one * 1;
                        transform.FindChild("Spell").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.75f);
                        // Unlike the fireball, the spell stops at explosionPoint, 0.85 widths up,
                        // where the explosion will appear.
                        transform.FindChild("Spell").position = new Vector3(pressPoint.x + (explosionPoint.x - pressPoint.x) * delta, pressPoint.y + (explosionPoint.y - pressPoint.y) * delta, -132);
                        transform.FindChild("Explosion").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                        // The text fades out while the spell travels, reaching zero alpha as the
                        // explosion phase starts.
                        transform.FindChild("Text").GetComponent<TextMesh>().color = new Color(Main.ColorHintText.r, Main.ColorHintText.g, Main.ColorHintText.b, (1 - delta) * Main.ColorHintText.a);
                    }

                    firstAnimationPoint = secondAnimationPoint;
                    secondAnimationPoint = animationStepsCastPyroblast[4];
                    if (animation >= firstAnimationPoint && animation < secondAnimationPoint) {
                        delta = (animation - firstAnimationPoint) / (secondAnimationPoint - firstAnimationPoint);
                        transform.FindChild("Cursor").localScale = Vector3.one * (1 + 0.25f * delta);
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, (1 - delta) * 0.95f);
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_standard");
                        transform.FindChild("Cursor").position = new Vector3(pressPoint.x, pressPoint.y, -132);
                        transform.FindChild("Spell").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                        // The explosion is placed at z -130, behind the cursor and spell, and
                        // fades from 0.85 alpha to 0 over one second.
                        transform.FindChild("Explosion").position = new Vector3(explosionPoint.x, explosionPoint.y, -130);
                        transform.FindChild("Explosion").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, (1 - delta) * 0.85f);
                        // From here to the cycle end the text colour is fully transparent black
                        // rather than the hint colour.
                        transform.FindChild("Text").GetComponent<TextMesh>().color = new Color(0, 0, 0, 0);
                    }

                    firstAnimationPoint = secondAnimationPoint;
                    secondAnimationPoint = animationStepsCastPyroblast[5];
                    // Hidden hold from 3 to 4 seconds before the cycle restarts at the fade-in
                    // phase.
                    if (animation >= firstAnimationPoint && animation < secondAnimationPoint)
                    {
                        delta = (animation - firstAnimationPoint) / (secondAnimationPoint - firstAnimationPoint);
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                        transform.FindChild("Spell").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                        transform.FindChild("Explosion").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                        transform.FindChild("Text").GetComponent<TextMesh>().color = new Color(0, 0, 0, 0);
                    }
                    break;

                case HintType.CastFrostblast:
                    firstAnimationPoint = secondAnimationPoint;
                    secondAnimationPoint = animationStepsCastFrostblast[0];
                    if (animation >= firstAnimationPoint && animation < secondAnimationPoint)
                    {
                        delta = (animation - firstAnimationPoint) / (secondAnimationPoint - firstAnimationPoint);
                        transform.FindChild("Cursor").localScale = Vector3.one * (1 + 2 * (1 - delta));
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.95f * delta);
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_standard");
                        // The frostblast starts from the lower-left point instead of the centre,
                        // so the hint can show a curved drag toward pressPoint.
                        transform.FindChild("Cursor").position = new Vector3(screenCenterDeviation.x, screenCenterDeviation.y, -132);
                        transform.FindChild("Spell").localScale = Vector3.one * 0.5f;
                        transform.FindChild("Spell").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                        transform.FindChild("Spell").position = new Vector3(screenCenterDeviation.x, screenCenterDeviation.y, -131);
                        transform.FindChild("Explosion").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                    }

                    firstAnimationPoint = secondAnimationPoint;
                    secondAnimationPoint = animationStepsCastFrostblast[1];
                    if (animation >= firstAnimationPoint && animation < secondAnimationPoint)
                    {
                        delta = (animation - firstAnimationPoint) / (secondAnimationPoint - firstAnimationPoint);
                        transform.FindChild("Cursor").localScale = Vector3.one * 1;
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.95f);
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_pressed");
                        transform.FindChild("Cursor").position = new Vector3(screenCenterDeviation.x, screenCenterDeviation.y, -132);
                        transform.FindChild("Spell").localScale = Vector3.one * (1 + -0.5f * (1 - delta));
                        transform.FindChild("Spell").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, delta * 0.75f);
                        transform.FindChild("Spell").position = new Vector3(screenCenterDeviation.x, screenCenterDeviation.y, -131);
                        transform.FindChild("Explosion").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                    }

                    firstAnimationPoint = secondAnimationPoint;
                    secondAnimationPoint = animationStepsCastFrostblast[2];
                    if (animation >= firstAnimationPoint && animation < secondAnimationPoint)
                    {
                        delta = (animation - firstAnimationPoint) / (secondAnimationPoint - firstAnimationPoint);
                        // The angle runs from 3π/2 at delta 0 down to π at delta 1, a quarter
                        // turn.
                        var angle = Mathf.PI + Mathf.PI / 2 * (1 - delta);
                        var center = new Vector2(screenCenterDeviation.x, pressPoint.y);
                        // This traces a quarter ellipse centred at (start x, press y). At delta 0,
                        // cos is 0 and -sin is 1, giving the start point. At delta 1, cos is -1
                        // and sin is 0, giving (pressPoint.x, pressPoint.y). The path therefore
                        // joins the two phases without a jump.
                        center += new Vector2(Mathf.Cos(angle) * (screenCenterDeviation.x - pressPoint.x), -Mathf.Sin(angle) * (screenCenterDeviation.y - pressPoint.y));
                        transform.FindChild("Cursor").localScale = Vector3.one * 1;
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.95f);
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_pressed");
                        transform.FindChild("Cursor").position = new Vector3(center.x, center.y, -132);
                        transform.FindChild("Spell").localScale = Vector3.one * 1;
                        transform.FindChild("Spell").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.75f);
                        transform.FindChild("Spell").position = new Vector3(center.x, center.y, -131);
                        transform.FindChild("Explosion").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                    }

                    firstAnimationPoint = secondAnimationPoint;
                    secondAnimationPoint = animationStepsCastFrostblast[3];
                    if (animation >= firstAnimationPoint && animation < secondAnimationPoint)
                    {
                        delta = (animation - firstAnimationPoint) / (secondAnimationPoint - firstAnimationPoint);
                        transform.FindChild("Cursor").localScale = Vector3.one * 1;
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.95f);
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_standard");
                        transform.FindChild("Cursor").position = new Vector3(pressPoint.x, pressPoint.y, -132);
                        transform.FindChild("Spell").localScale = Vector3.one * 1;
                        transform.FindChild("Spell").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.75f);
                        // As with the pyroblast, the released spell travels from pressPoint to
                        // explosionPoint over 0.25 seconds.
                        transform.FindChild("Spell").position = new Vector3(pressPoint.x + (explosionPoint.x - pressPoint.x) * delta, pressPoint.y + (explosionPoint.y - pressPoint.y) * delta, -132);
                        transform.FindChild("Explosion").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                    }

                    firstAnimationPoint = secondAnimationPoint;
                    secondAnimationPoint = animationStepsCastFrostblast[4];
                    if (animation >= firstAnimationPoint && animation < secondAnimationPoint) {
                        delta = (animation - firstAnimationPoint) / (secondAnimationPoint - firstAnimationPoint);
                        transform.FindChild("Cursor").localScale = Vector3.one * (1 + 0.25f * delta);
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, (1 - delta) * 0.95f);
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_standard");
                        transform.FindChild("Cursor").position = new Vector3(pressPoint.x, pressPoint.y, -132);
                        transform.FindChild("Spell").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                        // The explosion appears at explosionPoint and fades from 0.85 to 0 alpha
                        // between 1.45 and 2.5 seconds.
                        transform.FindChild("Explosion").position = new Vector3(explosionPoint.x, explosionPoint.y, -130);
                        transform.FindChild("Explosion").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, (1 - delta) * 0.85f);
                    }

                    firstAnimationPoint = secondAnimationPoint;
                    secondAnimationPoint = animationStepsCastFrostblast[5];
                    // Hidden hold until 3.5 seconds, then the cycle repeats.
                    if (animation >= firstAnimationPoint && animation < secondAnimationPoint)
                    {
                        delta = (animation - firstAnimationPoint) / (secondAnimationPoint - firstAnimationPoint);
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                        transform.FindChild("Spell").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                        transform.FindChild("Explosion").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                    }
                    break;

                case HintType.RateGame:
                    firstAnimationPoint = secondAnimationPoint;
                    secondAnimationPoint = animationStepsRateGame[0];
                    // The vertical screen fraction is 0.5 + (1 - VisibilityProgress), so progress
                    // 1 gives the middle of the screen and progress 0 gives 1.5 screen heights up.
                    // This makes the hint pieces slide with the rate window as it shows or hides.
                    // The component is read from the root transform's RateWindowVisibility.
                    var screen = new Vector3(Screen.width * 0.5f, Screen.height * (0.5f + (1 + -1 * transform.root.GetComponent<RateWindowVisibility>().VisibilityProgress)), 0);
                    screen = Camera.main.ScreenToWorldPoint(screen);
                    // The z of the converted offset is cleared so that adding it below changes
                    // only x and y; each child keeps its own current z.
                    screen = new Vector3(screen.x, screen.y, 0);
                    if (animation >= firstAnimationPoint && animation < secondAnimationPoint)
                    {
                        delta = (animation - firstAnimationPoint) / (secondAnimationPoint - firstAnimationPoint);
                        // The cursor slides right from its rest point to ratedSpellDestination.
                        // The cursor sprite's alpha is never set in this case, so it keeps
                        // whatever colour it already has.
                        transform.FindChild("Cursor").position = screen + new Vector3(ratedCursor.x + (ratedSpellDestination.x - ratedCursor.x) * delta,
                            ratedCursor.y + (ratedSpellDestination.y - ratedCursor.y) * delta, transform.FindChild("Cursor").position.z);
                        transform.FindChild("Rated").position = screen + new Vector3(ratedSpell.x, ratedSpell.y, transform.FindChild("Rated").position.z);
                        transform.FindChild("Unrated").position = screen + new Vector3(ratedSpell.x, ratedSpell.y, transform.FindChild("Unrated").position.z);
                        // The rated sprite is hidden until the press, leaving only the unrated
                        // sprite visible at the same spot.
                        transform.FindChild("Rated").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                    }

                    firstAnimationPoint = secondAnimationPoint;
                    secondAnimationPoint = animationStepsRateGame[1];
                    if (animation >= firstAnimationPoint && animation < secondAnimationPoint) {
                        delta = (animation - firstAnimationPoint) / (secondAnimationPoint - firstAnimationPoint);
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_pressed");
                        transform.FindChild("Cursor").position = screen + new Vector3(ratedSpellDestination.x, ratedSpellDestination.y, transform.FindChild("Cursor").position.z);
                        transform.FindChild("Rated").position = screen + new Vector3(ratedSpell.x, ratedSpell.y, transform.FindChild("Rated").position.z);
                        transform.FindChild("Unrated").position = screen + new Vector3(ratedSpell.x, ratedSpell.y, transform.FindChild("Unrated").position.z);
                        // While the cursor is held pressed at the right-hand point, the rated
                        // sprite is shown at full alpha over the unrated one.
                        transform.FindChild("Rated").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
                    }


                    firstAnimationPoint = secondAnimationPoint;
                    secondAnimationPoint = animationStepsRateGame[2];
                    // Mirror of the first phase: the cursor releases and slides back from
                    // ratedSpellDestination to its rest point over 0.5 seconds.
                    if (animation >= firstAnimationPoint && animation < secondAnimationPoint) {
                        delta = (animation - firstAnimationPoint) / (secondAnimationPoint - firstAnimationPoint);
                        transform.FindChild("Cursor").FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite("cursor_standard");
                        transform.FindChild("Cursor").position = screen + new Vector3(ratedSpellDestination.x + (ratedCursor.x - ratedSpellDestination.x) * delta,
                            ratedSpellDestination.y + (ratedCursor.y - ratedSpellDestination.y) * delta, transform.FindChild("Cursor").position.z);
                        transform.FindChild("Rated").position = screen + new Vector3(ratedSpell.x, ratedSpell.y, transform.FindChild("Rated").position.z);
                        transform.FindChild("Unrated").position = screen + new Vector3(ratedSpell.x, ratedSpell.y, transform.FindChild("Unrated").position.z);
                    }

                    firstAnimationPoint = secondAnimationPoint;
                    secondAnimationPoint = animationStepsRateGame[3];
                    if (animation >= firstAnimationPoint && animation < secondAnimationPoint)
                    {
                        delta = (animation - firstAnimationPoint) / (secondAnimationPoint - firstAnimationPoint);
                        // The rated sprite fades from full alpha to 0, leaving the unrated one, so
                        // the next cycle starts from the same look.
                        transform.FindChild("Rated").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1 - delta);
                        transform.FindChild("Cursor").position = screen + new Vector3(ratedCursor.x, ratedCursor.y, transform.FindChild("Cursor").position.z);
                        transform.FindChild("Rated").position = screen + new Vector3(ratedSpell.x, ratedSpell.y, transform.FindChild("Rated").position.z);
                        transform.FindChild("Unrated").position = screen + new Vector3(ratedSpell.x, ratedSpell.y, transform.FindChild("Unrated").position.z);
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the last phase end of the selected sequence, which is the cycle length used for
        /// wrapping: 3, 4, 3.5 or 2.5 seconds.
        /// </summary>
        float MaxAnimation() {
            switch (TypeOfHint)
            {
                case HintType.ThrowFireball:
                    return animationStepsThrowFireballs[AnimationStepsCountThrowFireballs - 1];
                case HintType.CastPyroblast:
                    return animationStepsCastPyroblast[AnimationStepsCountCastPyroblast - 1];
                case HintType.CastFrostblast:
                    return animationStepsCastFrostblast[AnimationStepsCountCastFrostblast - 1];
                case HintType.RateGame:
                    return animationStepsRateGame[AnimationStepsCountRateGame - 1];
            }
            // Reached only for a hint value not handled above. With 0, the wrap in On_Update
            // subtracts nothing and no phase interval can match.
            return 0.0f;
        }
    }
}
