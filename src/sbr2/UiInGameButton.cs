/*
 * Drives one in-game touch button: the mechanic and the usable flag are set from outside, and each
 * Update compares them with the values seen on the previous frame and redraws the icon and
 * background alpha only when one differs. The first Update always redraws. While a highlight pulse
 * runs it owns the background alpha, so UpdateEverything leaves the alpha alone until
 * StopHighlighting restores the usable look. OnDisable kills both tweens and puts the scale back
 * to 1, so a button disabled during its intro is not left shrunken.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace zenvelin.sbr2
{
    /// <summary>
    /// In-game touch button for one mechanic. Its visuals are redrawn in Update whenever the
    /// mechanic or the usable state changed.
    /// </summary>
    public class UiInGameButton : MonoBehaviour
    {
        public Image bgImage;
        public UiMechanicIcon uiMechanicIcon;

        /// <summary>
        /// Background alpha while unusable; a usable button gets alpha 1.
        /// </summary>
        public float UnusableAlpha = 0.4f;
        public float HighlightAlpha = 0.5f;

        protected zenvelin.sbr2.Mechanic? mechanic;
        protected zenvelin.sbr2.Mechanic? lastMechanic;
        protected bool isUsable = true;
        /// <summary>
        /// Starts false, so with isUsable true this alone would not force the first redraw;
        /// firstUpdate covers that case.
        /// </summary>
        protected bool lastIsUsable;
        protected bool isHighlighted;
        protected bool firstUpdate = true;

        protected Tween highlightTween;
        protected Tween introTween;

        public zenvelin.sbr2.Mechanic? Mechanic
        {
            get { return mechanic; }
            set
            {
                // The icon gets the value at once; Update also sees it differ from lastMechanic
                // and redraws the rest on the next frame.
                mechanic = value;
                if (uiMechanicIcon != null)
                    uiMechanicIcon.Mechanic = value;
            }
        }

        public void SetUsable(bool usable)
        {
            // Nothing is drawn here; the next Update sees the change against lastIsUsable and
            // redraws.
            isUsable = usable;
        }

        /// <summary>
        /// Changes only how usable the button looks, not whether it is.
        /// </summary>
        public void SetUsableVisuals(bool usable)
        {
            if (bgImage != null)
                bgImage.SetColorAlpha(usable ? 1f : UnusableAlpha);
        }

        /// <summary>
        /// After the delay the button pops up from zero to its size.
        /// </summary>
        public void OnShowIntroEffect(float delay)
        {
            UtilsTween.KillIfActive(introTween);
            // Scale 0 hides the button during the delay; with delay 0.2 it grows from 0 to 1
            // between 0.2 s and 0.5 s.
            transform.SetLocalScaleUniform(0f);
            introTween = DOTween.To(() => transform.localScale.x, s => transform.SetLocalScaleUniform(s), 1f, 0.3f).SetDelay(delay);
        }

        protected virtual bool updateNeeded()
        {
            // The nullable comparison treats going from no mechanic to a mechanic, or back, as a
            // change too.
            return firstUpdate || lastIsUsable != isUsable || lastMechanic != mechanic;
        }

        public virtual void Update()
        {
            if (updateNeeded())
            {
                UpdateEverything();
            }

            // These are stored every frame, redrawn or not, so each change is acted on once.
            firstUpdate = false;
            lastIsUsable = isUsable;
            lastMechanic = mechanic;
        }

        public virtual void UpdateEverything()
        {
            if (uiMechanicIcon != null)
                uiMechanicIcon.Mechanic = mechanic;
            // While highlighted the pulse tween sets the alpha; writing it here would fight that
            // tween.
            if (!isHighlighted)
                SetUsableVisuals(isUsable);
        }

        /// <summary>
        /// Pulses the background between its alpha and HighlightAlpha until the highlight stops.
        /// </summary>
        public void StartHighlighting()
        {
            isHighlighted = true;
            stopHighlightEffect();
            // With -1 loops and Yoyo the alpha swings from its current value to HighlightAlpha and
            // back every 0.5 s until stopHighlightEffect kills it.
            if (bgImage != null)
                highlightTween = DOTween.To(() => bgImage.color.a, a => bgImage.SetColorAlpha(a), HighlightAlpha, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }

        public void StopHighlighting()
        {
            isHighlighted = false;
            stopHighlightEffect();
            // The killed pulse can leave the alpha anywhere between its two ends, so the usable
            // alpha is written again.
            SetUsableVisuals(isUsable);
        }

        protected void stopHighlightEffect()
        {
            UtilsTween.KillIfActive(highlightTween);
            highlightTween = null;
        }

        public virtual void OnDisable()
        {
            stopHighlightEffect();
            isHighlighted = false;
            UtilsTween.KillIfActive(introTween);
            transform.SetLocalScaleUniform(1f);
        }
    }
}
