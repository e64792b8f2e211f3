/*
 * Drives one full-screen texture's alpha to fade the screen to or from a color, and reports when
 * each fade ends. Awake attaches a single reusable alpha animation to the child UITexture. Every
 * Fade or FadeCustom call sets its from/to values again and replays it. OnFinish works out the
 * direction from the animation's target alpha. A fade toward transparency closes the window before
 * onFadeComplete fires, and the BoxCollider is enabled only for fade-ins.
 */
using System;
using UnityEngine;

public class FaderWindow : NUIWindow
{
	public enum State
	{
		FadeIn,
		FadeOut
	}

	private UIAnimationAlpha _animationAlpha;

	public event Action<FaderWindow.State> onFadeComplete;

	public bool IsFadingIn()
	{
		// Direction is read back from the target alpha. Fade targets 1 for fade-in and 0 for
		// fade-out, so a target above 0.9 counts as fading in. A FadeCustom fade-in with a of 0.9
		// or less reports as fading out.
		return this._animationAlpha.to > 0.9f;
	}

	public bool IsFadingOut()
	{
		return !this.IsFadingIn();
	}

	public bool IsFading()
	{
		return this._animationAlpha.isPlaying;
	}

	public float fadeProgress
	{
		get
		{
			return this._animationAlpha.factor;
		}
	}

	public static FaderWindow Open()
	{
		return NUIWindow.Open<FaderWindow>();
	}

	public override NUIWindow.DepthOrderPriority GetDepthOrderPriority()
	{
		return NUIWindow.DepthOrderPriority.Overlay;
	}

	private void Awake()
	{
		this._animationAlpha = Util.GetOrAddComponent<UIAnimationAlpha>(base.GetComponentInChildren<UITexture>().gameObject);
		this._animationAlpha.onFinish += this.OnFinish;
		// Keeping the component after it finishes lets every later Fade call reuse the same
		// animation and onFinish subscription.
		this._animationAlpha.destroyOnFinish = false;
	}

	private void OnFinish()
	{
		// Close runs before the event, so listeners are notified after the window has closed. The
		// state they receive is derived again from the target alpha.
		if (this.IsFadingOut())
		{
			this.Close();
		}
		if (this.onFadeComplete != null)
		{
			this.onFadeComplete(this.IsFadingOut() ? FaderWindow.State.FadeOut : FaderWindow.State.FadeIn);
		}
	}

	public void FadeOut(float fadeTime)
	{
		this.Fade(false, fadeTime, Color.black);
	}

	public void FadeOut(float fadeTime, Color color)
	{
		this.Fade(false, fadeTime, color);
	}

	public void FadeOut(float fadeTime, Color color, float a, Interpolators.EasingType easingType)
	{
		this.FadeCustom(false, fadeTime, color, a, easingType);
	}

	public void FadeIn(float fadeTime, Color color)
	{
		this.Fade(true, fadeTime, color);
	}

	public void FadeIn(float fadeTime)
	{
		this.Fade(true, fadeTime, Color.black);
	}

	private void Fade(bool fadeIn, float duration, Color color)
	{
		UIWidget component = this._animationAlpha.gameObject.GetComponent<UIWidget>();
		// Without a UIWidget the tint is skipped, but the alpha fade still plays.
		if (component != null)
		{
			component.color = color;
		}
		this._animationAlpha.duration = duration;
		this._animationAlpha.from = ((!fadeIn) ? 1 : 0);
		this._animationAlpha.to = ((!fadeIn) ? 0 : 1);
		this._animationAlpha.Play();
		// The collider is turned on only for fade-ins, so it is off during and after every fade
		// toward transparency.
		base.GetComponent<BoxCollider>().enabled = fadeIn;
		this.RefreshPanel();
	}

	private void FadeCustom(bool fadeIn, float duration, Color color, float a, Interpolators.EasingType easingType)
	{
		UIWidget component = this._animationAlpha.gameObject.GetComponent<UIWidget>();
		if (component != null)
		{
			component.color = color;
		}
		this._animationAlpha.duration = duration;
		// The value a caps the alpha. For example, a = 0.5 gives a fade-out from 0.5 to 0 and a
		// fade-in from 0 to 0.5.
		this._animationAlpha.from = ((!fadeIn) ? a : 0f);
		this._animationAlpha.to = ((!fadeIn) ? 0f : a);
		// The easing type stays on the shared animation, and Fade never resets it, so later plain
		// fades keep the last easing set here.
		this._animationAlpha.easingType = easingType;
		this._animationAlpha.Play();
		base.GetComponent<BoxCollider>().enabled = fadeIn;
		this.RefreshPanel();
	}
}
