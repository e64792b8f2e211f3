/*
 * Drag slider built on a progress bar. Touches set a target value; each frame the shown value
 * eases toward it, moves the arrow and optional tiles to the bar's end, and reports the value
 * through onValueChanged. Values are stored scaled into 0..0.96 and unscaled again by
 * progressValue. A sound can play once when the easing settles near the target.
 */
using Zenmetor.SoundManager;
using UnityEngine;
 
    public class UISimpleSlider: MonoBehaviour
    {
        public UIProgressBar bar = null;
		public float damping = 5f;
		public float colliderHeight = 40f;

        [CompactAttribute]
        public Vector3 arrowOffset = Vector3.zero;
        UISprite _arrow;
        Transform _tiles;

        string _soundName = string.Empty;
        
        const float sliderEpsilon = 0.00001f;

		private bool _dragging = false;
		
        float _value = 1f;

        const float playSoundDamping = 0.01f;
        bool _wasPlayTestSound;
		
        public bool isPressed { get; private set; }
        public bool isDisabled { get; set; }

        float _valueSmoothed;
        				
        void Awake()
        {
            if(bar == null)
                bar = gameObject.GetComponent<UIProgressBar>();
			
            Util.GetComponent(this, ref _arrow, "Arrow");
            Util.TryGetComponent(this, ref _tiles, "Tiles");

            // Adds a collider only when none exists. It spans the full bar width from the left
            // edge and is at least colliderHeight tall, so thin bars stay easy to touch.
            if (!gameObject.GetComponent<BoxCollider>())
            {
				BoxCollider bc = gameObject.AddComponent<BoxCollider>();
				bc.center = new Vector3(bar.barMaxWidth / 2, 0f, 0f);
                bc.size = new Vector3(bar.barMaxWidth, Mathf.Max(colliderHeight, UIUtil.GetHeight(bar.bar)), 0f);
            }
            isDisabled = false;
        }

        public void SetColor(Color c)
        {
            bar.SetColor(c);
            _arrow.color = c;
        }
		
    	void OnPress(bool isPressed)
    	{
    		this.isPressed = isPressed;
    		ProcessTouch();
            _dragging = isPressed;
        }

        void ProcessTouch()
        {
			if(isDisabled)
				return;
				
            Vector2 pos = TouchToLocal(UICamera.currentTouch.pos);
            // Maps touch x over the bar width. For example, barMaxWidth 200 and local x 100 give
            // 0.5, stored as 0.48; touches past either end clamp to 0 or 0.96.
            _value = Mathf.Clamp01(pos.x/bar.barMaxWidth) * 0.96f;
        }

        void OnDrag(Vector2 delta)
        {
            ProcessTouch();
            _dragging = true;
        }
		
		Vector2 TouchToLocal(Vector2 touchPos)
        {
            Vector3 vTarget = UICamera.currentCamera.ScreenToWorldPoint(touchPos);
            vTarget = transform.InverseTransformPoint(vTarget);

            return vTarget;
        }
		
		public bool IsDamping()
		{
			// True while the shown value differs from the target by more than 1e-5; once it
			// settles, Update does nothing unless forced.
			return (Mathf.Abs(_value - _valueSmoothed) > sliderEpsilon);
		}
		
		void Update()
        {
            Update(false);
        }

		void Update(bool force)
        {
            if(IsDamping() || force)
            {
                // Unscaled time keeps the easing speed the same when game time is slowed, sped up
                // or paused.
                float ts = Time.unscaledDeltaTime * damping;

                // For example, damping 5 at 60 fps gives a factor of about 0.083 per frame, or
                // 0.167 while dragging.
                if (_dragging)
                    ts *= 2f;
					
                // Lerp clamps its factor to 1, so a forced update or a very long frame jumps
                // straight to the target.
                _valueSmoothed = Mathf.Lerp(_valueSmoothed, _value, force ? 1f : ts);
                bar.progressValue = _valueSmoothed;

                // The arrow sits at the bar's current end, one unit in front on z, plus
                // arrowOffset.
                _arrow.cachedTransform.localPosition = bar.bar.cachedTransform.localPosition + new Vector3(bar.GetBarWidth(), 0f, -1f) + arrowOffset;

                if (_tiles)
                    _tiles.localPosition = _arrow.cachedTransform.localPosition;

                // Listeners receive the smoothed value in the 0..0.96 range, not on the
                // progressValue scale.
                if (onValueChanged != null)
                    onValueChanged(_valueSmoothed);

                // Re-arms the sound while the gap exceeds 0.01 and plays it once when the gap
                // closes within that; a forced snap never plays it.
                if (Mathf.Abs(_value - _valueSmoothed) > playSoundDamping)
                    _wasPlayTestSound = false;
                else if (!_wasPlayTestSound && !force)
                {
                    _wasPlayTestSound = true;
                    PlayTestSound();
                }
            }
        }
		
		void PlayTestSound()
		{
            if (!string.IsNullOrEmpty(_soundName))
            {
                ISoundEffect sound = SoundManager.Instance.GetEffect(_soundName);
                if (sound != null)
                {
                    sound.Play();
                    sound.Dispose();
                }
            }
		}

        public void SetEndSmoothedSoundName(string name)
        {
            _soundName = name;
        }

        public System.Action<float> onValueChanged = null;

        public float progressValue
        {
            get { return _value / 0.96f; }
            // Setting the value clamps to 0..1, scales by 0.96 and snaps at once; for example 0.5
            // becomes 0.48, which reads back as 0.5.
            set { _value = Mathf.Clamp01(value) * 0.96f; Update(true); }
        }

        /// <summary>
        /// Stores the value as given, without clamping or the 0.96 scale, and lets Update ease
        /// toward it instead of snapping.
        /// </summary>
        public void SetProgressValueSmoothed(float value)
        {
            _value = value;
        }
    }
