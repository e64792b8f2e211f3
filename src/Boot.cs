/*
 * Runs the boot step of a scene: Awake resets timing and shader warm-up, and Start launches the
 * Loading coroutine when the device check passes. Loading creates the App and pushes A/B testing
 * parameters. The static helpers handle the forced-update popup and the decoration file path.
 */
using UnityEngine;
using Zenmetor.Localization;
using System.Collections;

public class Boot : MonoBehaviourExt
{
	private const string DECORATION_FILE_NAME = "localization_decorate_strings.txt";
	
	/// <summary>
	/// Static so it outlives a single Boot instance; Awake resets it, so the optional update popup
	/// shows at most once per Boot.
	/// </summary>
	static bool deprecatedForcedUpdateWasShown;
	private Intro _intro;

	private bool _done;

	private void Awake()
	{
		LogTo("App.Boot");
		_intro = GetComponent<Intro>();
		deprecatedForcedUpdateWasShown = false;
		TimeControl.Restart();
		ShaderWarmUp.Reset();

		if (Main.Exists)
		{
		}
	}

	private void Start()
	{
		// check device model
		if(!CheckDeviceIsSupported())
		{
			return;
		}
		StartCoroutine(Loading());
	}

	private IEnumerator Loading()
	{
		WaitForEndOfFrame nextFrame = new WaitForEndOfFrame();

		Init();

		// Init runs synchronously and sets _done, so this loop only yields while the flag is
		// false; Done then resets it.
		while (!_done)
		{
			SetProgress(1.0f);
			yield return nextFrame;
		}
		
		Done();
	}

	private void Init()
	{
		App.Instance.Create();

		SetProgress(0.0f);

		UpdateABTestingParameters();
		_done = true;
	}
	
	private bool CheckDeviceIsSupported()
	{
		bool isSupported = true;

		if(!isSupported)
		{
			InfoPopup popup = InfoPopup.Open();
			popup.Init(Singleton<HdLocalizationManager>.Instance.Localize("Device is not supported"),
			           Singleton<HdLocalizationManager>.Instance.Localize("We are sorry, but your device is not supported. Robocop only works on iPod (5th generation), iPhone 4 and up, iPad 2 and up."));
			popup.closeButtonEnabled = false;
		}
		return isSupported;
	}

	public static void UpdateABTestingParameters()
	{
		// Refreshes the two A/B testing parameters from player info; being public static, it can
		// run outside boot.
		Zenmetor.ABTesting.ABTesting.parameters.Set("__MinutesSinceFirstLaunch", PlayerInfo.GetMinutesSinceFirstLaunchTime());
		Zenmetor.ABTesting.ABTesting.parameters.Set("__StoryMissionsCompleted", PlayerInfo.GetStoryMissionsCompletedCount());
	}

	/// <summary>
	/// Returns true whenever a popup is shown, so callers should stop. The hard-update popup has no
	/// close or continue path. The optional one adds Cancel, which calls onContinue if it is not
	/// null.
	/// </summary>
	public static bool CheckForcedUpdate(System.Action onContinue)
	{
		if (ForcedUpdate.NeedToQuit())
		{
			InfoPopup popup = InfoPopup.Open();
			popup.Init(Singleton<HdLocalizationManager>.Instance.Localize("loc_please_update"), Singleton<HdLocalizationManager>.Instance.Localize("loc_update_text"));
			popup.AddButton(
				Singleton<HdLocalizationManager>.Instance.Localize("loc_ok"),
				UIMainButton.Style.Friendly,
				() => {
					Application.OpenURL(ForcedUpdate.GetUpdateURL());
				}, false);
			popup.closeButtonEnabled = false;
			return true;
		}
		else if (ForcedUpdate.NeedToUpdate() && !deprecatedForcedUpdateWasShown)
		{
			InfoPopup popup = InfoPopup.Open();
			popup.Init(Singleton<HdLocalizationManager>.Instance.Localize("loc_please_update"), Singleton<HdLocalizationManager>.Instance.Localize("loc_update_text"));
			popup.AddButton(
				Singleton<HdLocalizationManager>.Instance.Localize("loc_ok"),
				UIMainButton.Style.Friendly,
				() => {
					Application.OpenURL(ForcedUpdate.GetUpdateURL());
				}, false);

			popup.AddButton(
                Singleton<HdLocalizationManager>.Instance.Localize("loc_cancel"),
				UIMainButton.Style.Negative,
				() => {
					if (onContinue != null)
					{
						onContinue();
					}
				}, true);
			popup.closeButtonEnabled = false;
			deprecatedForcedUpdateWasShown = true;
			return true;
		}
		return false;
	}

	public void SetProgress(float progress)
	{
	}

	private void Done()
	{
		_done = false;
	}

	/// <summary>
	/// Returns ch repeated to str's length: "abc" with '*' gives "***", and null gives an empty
	/// string.
	/// </summary>
	static string ReplaceStringContentsWithChar(string str, char ch)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();

		sb.Append(ch, (str ?? string.Empty).Length);

		return sb.ToString();
	}

	static string DecorationFilePath
	{
		get
		{
			return System.IO.Path.Combine(StorageManager.PersistentDataPath, DECORATION_FILE_NAME);
		}
	}
}
