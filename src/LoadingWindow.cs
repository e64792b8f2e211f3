/*
 * Shows a loading screen with a width-scaled progress bar and a status label, then waits for a
 * press before closing. StartInputWaiting fills the bar, shows a blinking prompt and arms a
 * countdown of five Update frames. OnPress accepts a press only after that countdown runs out.
 * SimulateTapOnTheScreen skips the countdown and presses at once. Closing clears both flags,
 * starts the shared fader's fade out of black and then fires onLoadingClosed.
 */
using System;
using UnityEngine;

public class LoadingWindow : NUIWindow
{
	public const float FadeInTime = 0.5f;

	public const float FadeOutTime = 1.5f;

	private bool _isWaitingForInput;

	private bool _waitFewUpdates;

	private int _updatesBeforeTakingInput;

	private UISprite _bar;

	private UILabel _infoLabel;

	private UIBaseButton _inputBlockButton;

	private TweenAlpha _infoLabelTween;

	public event Action onLoadingClosed;

	public static LoadingWindow Open()
	{
		return NUIWindow.Open<LoadingWindow>();
	}

	public override NUIWindow.DepthOrderPriority GetDepthOrderPriority()
	{
		return NUIWindow.DepthOrderPriority.Overlay;
	}

	public override bool IsFullScreenOverlap()
	{
		return true;
	}

	private void Awake()
	{
		this._bar = base.transform.Find("Left/LoadingBar").GetComponent<UISprite>();
		this._infoLabel = base.transform.Find("Center/InfoLabel").GetComponent<UILabel>();
		this._inputBlockButton = base.transform.Find("Center/InputBlock").GetComponent<UIBaseButton>();
		this._inputBlockButton.onPress += this.OnPress;
		// The tween runs alpha from 0 to 1 in PingPong, which makes the label blink. Ignoring the
		// time scale keeps it blinking while game time is paused. SetInfoText enables it only when
		// blink is true.
		this._infoLabelTween = TweenAlpha.Begin(this._infoLabel.gameObject, 1f, 1f);
		this._infoLabelTween.from = 0f;
		this._infoLabelTween.to = 1f;
		this._infoLabelTween.style = UITweener.Style.PingPong;
		this._infoLabelTween.ignoreTimeScale = true;
	}

	public void Init(string sceneName)
	{
		// The one-argument overload turns blinking off, so the label starts empty and still.
		this.SetInfoText(string.Empty);
		this.SetProgress(0f);
	}

	protected override void OnActivate()
	{
		App.Instance.StopMusic();
	}

	public bool IsReadyToStartLoading()
	{
		return true;
	}

	private void SetInfoText(string text)
	{
		this.SetInfoText(text, false);
	}

	private void SetInfoText(string text, bool blink)
	{
		this._infoLabel.text = text;
		this._infoLabelTween.enabled = blink;
	}

	public void SetProgress(float progress)
	{
		// Lerp from 0 to 1 clamps the input, so 1.3 becomes 1 and -0.2 becomes 0.
		progress = Mathf.Lerp(0f, 1f, progress);
		Vector3 localScale = this._bar.transform.localScale;
		// The bar is sized by scale, not by width. For example, progress 0.25 on a 1024-pixel
		// screen gives scale x 256. Local x is pinned to 0 after each resize.
		localScale.x = UIUtil.ScreenWidth() * progress;
		this._bar.transform.localScale = localScale;
		Util.SetLocalX(this._bar.transform, 0f);
	}

	private void Update()
	{
		// StartInputWaiting sets the count to 5, so input is accepted from the fifth Update after
		// it. Presses before then are ignored.
		if (this._waitFewUpdates && this._updatesBeforeTakingInput > 0)
		{
			this._updatesBeforeTakingInput--;
			if (this._updatesBeforeTakingInput <= 0)
			{
				this._isWaitingForInput = true;
				this._waitFewUpdates = false;
			}
		}
	}

	public void SimulateTapOnTheScreen()
	{
		this.SetProgress(1f);
		this.SetInfoText(Singleton<HdLocalizationManager>.Instance.Localize("Touch to continue"), true);
		this.RefreshPanel();
		this._waitFewUpdates = false;
		this._isWaitingForInput = true;
		this.OnPress(true);
	}

	private void OnPress(bool isPressed)
	{
		if (this._isWaitingForInput)
		{
			// Both flags are cleared first, so any later press or release does nothing. isPressed
			// is not checked, so whichever event arrives first closes the screen.
			this._isWaitingForInput = false;
			this._waitFewUpdates = false;
			this.Close();
			// The fader goes from opaque black to transparent. It takes 0.495 s in a game scene
			// and FadeOutTime (1.5 s) elsewhere.
			if (SceneLoader.IsGameScene())
			{
				Main.Instance.Nui.fader.FadeOut(0.495f, Color.black);
			}
			else
			{
				Main.Instance.Nui.fader.FadeOut(FadeOutTime, Color.black);
			}
			if (this.onLoadingClosed != null)
			{
				this.onLoadingClosed();
			}
		}
	}

	public void StartInputWaiting()
	{
		this.SetProgress(1f);
		this.SetInfoText(Singleton<HdLocalizationManager>.Instance.Localize("Touch to continue"), true);
		this._updatesBeforeTakingInput = 5;
		this._waitFewUpdates = true;
	}
}
