/*
 * Button that adds glow and dim sprite layers and a press scale to the simple button. Glow sprites
 * start hidden, with their authored alpha remembered. Pressing fades glow sprites in to those
 * alphas and dim sprites out, releasing does the reverse, and optional objects shrink to
 * pressScale of the original scale. The label's alpha tween also gets a finish handler that
 * restores its alpha.
 */
using UnityEngine;
using System.Collections.Generic;
 
    public class UIT5Button : UISimpleButton
    {
        public UISprite[] glowSprites;
        List<float> _alphaValuesForGlowSprites;

        public UISprite[] dimSprites;
        List<float> _alphaValuesForDimSprites;

		public float pressScale = 0.9f;
        public GameObject scaleSprite;
        public GameObject scaleSpriteAlt;

        protected override void Awake()
        {
            base.Awake();

            _alphaValuesForGlowSprites = new List<float>();
            _alphaValuesForDimSprites = new List<float>();

            // The lists are filled in array order, so index i matches glowSprites[i] and
            // dimSprites[i] in OnPress.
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

        /// <summary>
        /// Fades to full or zero alpha, without using the remembered alphas.
        /// </summary>
        public void EnableGlow(bool enable)
        {
            foreach (UISprite spr in glowSprites)
            {
                TweenAlpha.Begin(spr.gameObject, 0.05f, !enable ? 0f : 1f);
            }

            foreach (UISprite spr in dimSprites)
            {
                TweenAlpha.Begin(spr.gameObject, 0.05f, !enable ? 1f : 0f);
            }
        }

        protected override void OnPress(bool isPressed)
        {
            base.OnPress(isPressed);
            if (textLabel != null)
            {
                TweenAlpha ta = textLabel.GetComponent<TweenAlpha>();
                if (ta != null)
                {
                    // Runs when the tween ends and reads isDisabled at that moment, restoring the
                    // saved alpha or a third of it.
                    ta.onFinished = ((UITweener tween) => { textLabel.alpha = _textAlpha * (!isDisabled ? 1f : 0.33f); });
                }
            }  

            if (!isDisabled)
            {
                int i = 0;
                foreach (UISprite spr in glowSprites)
                {
                    TweenAlpha.Begin(spr.gameObject, 0.05f, !this.isPressed ? 0f : _alphaValuesForGlowSprites[i]);
                    i++;
                }

                i = 0;
                foreach (UISprite sprite in dimSprites)
                {
                    TweenAlpha.Begin(sprite.gameObject, 0.05f, !this.isPressed ? _alphaValuesForDimSprites[i] : 0f);
                    i++;
                }

                if (scaleSprite != null)
                {
                    // For example, pressScale 0.9 on an original scale of 1 shrinks to 0.9 in 0.2
                    // s and grows back on release.
                    TweenScale ts = TweenScale.Begin(scaleSprite, 0.2f, !isPressed ? _originalScale : _originalScale * pressScale);
                    ts.method = UITweener.Method.EaseInOut;
                    // Keeps the object active only when the finished tween ran forward.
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
        protected override void OnDisabled(bool disabled)
        {
            base.OnDisabled(disabled);
        }
    }
