/*
 * Button with an optional background sprite and text label, found by child name when not assigned.
 * Disabling dims both to a third of their saved alpha and turns off the collider. Pressing
 * brightens the background through a self-luminous shader swap and plays a short alpha and outline
 * pulse on the label; releasing reverts the swap.
 */
using UnityEngine;
 
    public class UISimpleButton : UIBaseButton
    {
		public UILabel textLabel = null;
		public UISprite background = null;

        protected float _textAlpha;
        protected float _backgroundAlpha;

        NUIChangeShader _shaderChangeBack;
        NUIChangeShader _shaderChangeLabel;

        public void SetText(string text)
        {
			if (textLabel != null)
	            textLabel.text = text;
        }

		/// <summary>
		/// Read from the background and 0 when there is none, so SetHeight on a button without a
		/// background passes width 0.
		/// </summary>
		public float width
		{
			get { return (background != null ? UIUtil.GetWidth(background) : 0f); }
		}

		public float height
		{
			get { return (background != null ? UIUtil.GetHeight(background) : 0f); }
		}

		public void SetWidth(float w)
		{
			SetSize(w, height);
		}

		public void SetHeight(float h)
		{
			SetSize(width, h);
		}

		/// <summary>
		/// Also sets the label's line width to the rounded width, e.g. 120.6 gives 121, so the text
		/// wraps inside the button.
		/// </summary>
		public virtual void SetSize(float width, float height)
		{
			if (background != null)
				UIUtil.SetSize(background, width, height);

			if (boxCollider != null)
				boxCollider.size = new Vector3(width, height, 0f);

			if (textLabel != null)
				textLabel.lineWidth = Mathf.RoundToInt(width);
		}

        protected override void Awake()
        {
			base.Awake();

            // Searches below this transform by child name only when the field was left empty in
            // the inspector.
            if (background == null)
                background = Util.FindComponent<UISprite>(cachedTransform, "Background", true);

            if (textLabel == null)
                textLabel = Util.FindComponent<UILabel>(cachedTransform, "Label", true);

            if (background != null)
                _backgroundAlpha = background.alpha;

            if (textLabel != null)
                _textAlpha = textLabel.alpha;
        }

        /// <summary>
        /// The alpha saved in Awake, and again on each disabling, is the base for restoring.
        /// </summary>
        protected override void OnDisabled(bool disabled)
        {
            // For example, an alpha of 0.9 dims to 0.297 and returns to 0.9 when the button is
            // enabled again.
            if (disabled)
            {
                if (background != null)
                    _backgroundAlpha = background.alpha;

                if (textLabel != null)
                    _textAlpha = textLabel.alpha;
            }

            if (background != null)
                background.alpha = _backgroundAlpha * (!disabled ? 1f : 0.33f);

            if (textLabel != null)
                textLabel.alpha = _textAlpha * (!disabled ? 1f : 0.33f);

            boxCollider.enabled = !disabled;

			base.OnDisabled(disabled);
        }

        protected override void OnPress(bool isPressed)
        {
			base.OnPress(isPressed);

            // Checks the isPressed property after base.OnPress has run, not the parameter.
            if (this.isPressed)
            {
                if (background != null)
                {
                    // Background is typed as UISprite, so this goes through the widget overload
                    // and yields null unless it is a custom sprite; hence the check.
                    _shaderChangeBack = NUIChangeShader.Apply(background, Main.Instance.Nui.effectsManager.selfLumShader);
                    if (_shaderChangeBack != null)
                        _shaderChangeBack.material.SetFloat("_Multiplier", 1.5f);
                }
            }
            else
            {
                if (_shaderChangeBack != null)
                    _shaderChangeBack.Revert();

                if (_shaderChangeLabel != null)
                    _shaderChangeLabel.Revert();
            }

            // Skipped while an outline tween is running on the label, so rapid presses do not
            // stack pulses.
            if (textLabel != null && this.isPressed && !TweenLabelOutline.IsRunning(textLabel.gameObject))
            {
                TweenAlpha ta = TweenAlpha.Begin(textLabel.gameObject, 0.25f, 0.15f);
                ta.from = textLabel.color.a;
                // The curve rises to 1 at the midpoint and falls back to 0, so the alpha moves
                // toward 0.15 and returns to its starting value over 0.25 s.
                ta.animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f, 1f, 1f), new Keyframe(1f, 0f));

                Color from = textLabel.color.SetA(0.2f);
                TweenLabelOutline tlo = TweenLabelOutline.Begin(textLabel.gameObject, 0.35f, new Vector2(50, 0), from, null);
                tlo.animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
                tlo.style = UITweener.Style.Once;
                tlo.method = UITweener.Method.EaseOut;
            }
        }
    }
