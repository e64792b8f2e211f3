/*
 * Plays a logo's show and rotation clips and a text clip while keeping their speeds fixed in real
 * time. Awake caches the three AnimationStates, and Update rescales them every frame. Once
 * PlayRotation sets the rotating flag, Update stops the clip after rotatesCount passes unless
 * rotaionLoop is set. It then holds for steadyTime on a countdown timer and plays the clip again.
 * This cycle repeats until PlayShow or ShowLogo(false) clears the flag.
 */
using UnityEngine;

public class LogoOCP : NUIElement
{
	public Transform logo;

	public Camera logoCamera;

	public Animation logoAnimation;

	public ParticleSystem smoke;

	private AnimationState _showClip;

	private AnimationState _rotationClip;

	private AnimationState _textClip;

	public Animation textAnimation;

	public Transform text;

	public bool rotaionLoop;

	private bool _isRotating;

	public float showAnimSpeed = 3f;

	public float rotateAnimSpeed = 3f;

	public float textAnimSpeed = 3f;

	public int rotatesCount = 3;

	public float steadyTime = 2f;

	/// <summary>
	/// Runs between rotation cycles. Update restarts the rotation only once this timer has stopped.
	/// </summary>
	private RTCountdownTimer _steadyTimer = new RTCountdownTimer();

	public ShaderHelperShopScreen shaderHelperShopScreen
	{
		get;
		private set;
	}

	private void Awake()
	{
		this._showClip = this.logoAnimation["show"];
		this._rotationClip = this.logoAnimation["rotation"];
		this._textClip = this.textAnimation["show"];
		this.ToggleSmoke(false);
		this.shaderHelperShopScreen = base.GetComponent<ShaderHelperShopScreen>();
	}

	public void ToggleSmoke(bool show)
	{
		if (this.smoke != null)
		{
			// Smoke appears only when it is requested and the quality setting allows smoke in the
			// main menu.
			this.smoke.gameObject.SetActive(show && Main.Instance.QualitySetter.smokeInMainMenu);
		}
	}

	protected override void OnActivate()
	{
		this.ShowText(false);
	}

	public void SetLogoPos(float x, float y, float z)
	{
		Util.SetLocal(this.logo, x, y, z);
	}

	public void PlayShow()
	{
		this.ShowLogo(true);
		// StopAll ends any rotation. Clearing the flag keeps Update from restarting the rotation
		// after the show clip finishes.
		this.logoAnimation.Play(this._showClip.name, PlayMode.StopAll);
		this._isRotating = false;
		Zenmetor.SoundManager.ISoundEffect effect = Zenmetor.SoundManager.SoundManager.Instance.GetEffect("screen_swipe");
		// A missing effect only skips the sound. A found one is played and then disposed of
		// straight away.
		if (effect != null)
		{
			effect.Play();
			effect.Dispose();
		}
	}

	public void PlayTextShow()
	{
		this.ShowText(true);
		this.textAnimation.Play("show");
	}

	public void PlayRotation()
	{
		this.ShowLogo(true);
		this.logoAnimation.Play(this._rotationClip.name, PlayMode.StopAll);
		this._isRotating = true;
	}

	public void ShowLogo(bool show)
	{
		if (!show)
		{
			// Hiding stops every clip and clears the flag, so Update no longer restarts the
			// rotation.
			this.logoAnimation.Stop();
			this._isRotating = false;
		}
		this.logo.gameObject.SetActive(show);
	}

	public void ShowText(bool show)
	{
		this.text.gameObject.SetActive(show);
	}

	public bool IsAnimationPlaying()
	{
		return this.logoAnimation.isPlaying || this.textAnimation.isPlaying;
	}

	private void Update()
	{
		// Dividing by timeScale keeps the clip speeds steady in real time. For example a timeScale
		// of 0.5 doubles the clip speed. A timeScale of 0 keeps the last speeds.
		if (Time.timeScale > 0f)
		{
			this._showClip.speed = this.showAnimSpeed / Time.timeScale;
			this._rotationClip.speed = this.rotateAnimSpeed / Time.timeScale;
			this._textClip.speed = this.textAnimSpeed / Time.timeScale;
		}
		if (this._isRotating)
		{
			// Once the steady pause is over and nothing is playing, the next rotation cycle
			// starts.
			if (!this._steadyTimer.IsRunning() && !this.logoAnimation.isPlaying)
			{
				this.PlayRotation();
			}
			else if (this.logoAnimation.isPlaying && this._rotationClip.normalizedTime > this.rotatesCount && !this.rotaionLoop)
			{
				this.logoAnimation.Stop();
				// Resetting the time makes the next PlayRotation start from the first frame.
				this._rotationClip.time = 0f;
				this._steadyTimer.Run(this.steadyTime);
			}
		}
	}
}
