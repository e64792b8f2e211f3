/*
 * Toggle variant of the glow button: glow and dim layers change only through EnableGlow, while
 * pressing only scales the optional objects down to pressScale and back. Glow sprites start
 * hidden, with their authored alphas recorded.
 */
using UnityEngine;
using System.Collections.Generic;
 
    public class UIT5ToggleButton : UISimpleButton
    {
        public UISprite[] glowSprites;
        List<float> _alphaValuesForGlowSprites;

        public UISprite[] dimSprites;
        List<float> _alphaValuesForDimSprites;

		public float pressScale = 0.9f;

        /// <summary>
        /// When true, EnableGlow fades to the alphas recorded in Awake instead of full opacity.
        /// </summary>
        public bool useOriginalAlphaValues = false;

        public GameObject scaleSprite;
        public GameObject scaleSpriteAlt;

        protected override void Awake()
        {
            base.Awake();

            _alphaValuesForGlowSprites = new List<float>();
            _alphaValuesForDimSprites = new List<float>();

            if (glowSprites.Length > 0)
            {
                foreach (UISprite spr in glowSprites)
                {
                    _alphaValuesForGlowSprites.Add(spr.color.a);
                    spr.color = spr.color.SetA(0f);
                }
            }

            if (dimSprites.Length > 0)
            {
                foreach (UISprite spr in dimSprites)
                {
                    _alphaValuesForDimSprites.Add (spr.color.a);
                }
            }
        }

        public void EnableGlow(bool enable)
        {
            for(int i = 0; i < glowSprites.Length; i++)
            {
                // For example, a glow sprite authored at 0.6 fades to 0.6 when original alphas are
                // used, and otherwise to 1.
                float alpha = !useOriginalAlphaValues ? 1f : _alphaValuesForGlowSprites[i];
                TweenAlpha.Begin(glowSprites[i].gameObject, 0.05f, !enable ? 0f : alpha);
            }
           
            for(int i = 0; i < dimSprites.Length; i++)
            {
                float alpha = !useOriginalAlphaValues ? 1f : _alphaValuesForDimSprites[i];
                // Dim sprites do the opposite: hidden while glowing, and back to their alpha
                // otherwise.
                TweenAlpha.Begin(dimSprites[i].gameObject, 0.05f, !enable ? alpha : 0f);
            }
        }

        protected override void OnPress(bool isPressed)
        {
            base.OnPress(isPressed);
            if (!isDisabled)
            {
                if (scaleSprite != null)
                {
                    // Scaling happens only while the button is not disabled; the finish handler
                    // keeps the object active only after a forward run.
                    TweenScale ts = TweenScale.Begin(scaleSprite, 0.2f, !isPressed ? _originalScale : _originalScale * pressScale);
                    ts.method = UITweener.Method.EaseInOut;
                    ts.onFinished = ((UITweener tween) => { tween.gameObject.SetActive(tween.direction == AnimationOrTween.Direction.Forward); });
                }
                if (scaleSpriteAlt != null)
                {
                    TweenScale ts = TweenScale.Begin(scaleSpriteAlt, 0.2f, !isPressed ? _originalScale : _originalScale * pressScale);
                    ts.method = UITweener.Method.EaseInOut;
                    ts.onFinished = ((UITweener tween) => { tween.gameObject.SetActive(tween.direction == AnimationOrTween.Direction.Forward); });
                }
            }
        }
    }
