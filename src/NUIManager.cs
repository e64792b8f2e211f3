using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The root of the UI: its camera, colours and effects, and the windows opened under it. The fader
/// is opened when first asked for and again after a fade-out has closed it.
/// </summary>
public class NUIManager : MonoBehaviour
{
    private FaderWindow _fader;

    public UICamera uiCamera { get; private set; }
    public UIColors colors { get; private set; }
    public NUIEffectsManager effectsManager { get; private set; }

    public FaderWindow fader
    {
        get
        {
            if (_fader == null)
            {
                _fader = FaderWindow.Open();
            }
            return _fader;
        }
    }

    public HudScreen hud { get; private set; }

    // The screen shown now: the last one opened
    public NUIScreen screen { get; set; }

    public void ShowNotEnoughMoney(string currency, int amount)
    {
        InfoPopup popup = InfoPopup.Open();
        popup.Init(Singleton<HdLocalizationManager>.Instance.Localize("loc_not_enough_money"), Singleton<HdLocalizationManager>.Instance.LocalizeFormat("loc_not_enough_money_text", UIUtil.FormatCurrencyString(amount, currency, true)));
        popup.AddButton(Singleton<HdLocalizationManager>.Instance.Localize("generic_ok"));
    }

    /// <summary>
    /// Offers to make up the missing currency with hard currency; accepting runs onAccept. The popup
    /// it was opened from stays open under it.
    /// </summary>
    public void ShowNotEnoughCurrencyButHC(string currency, int hardCurrency, int missing, Action onAccept, NUIPopup parent)
    {
        InfoPopup popup = InfoPopup.Open();
        popup.Init(Singleton<HdLocalizationManager>.Instance.Localize("loc_not_enough_money"), Singleton<HdLocalizationManager>.Instance.LocalizeFormat("loc_buy_missing_with_hc", UIUtil.FormatCurrencyString(missing, currency, true), UIUtil.FormatHcCurrencyString(hardCurrency, true)));
        popup.AddButton(Singleton<HdLocalizationManager>.Instance.Localize("loc_cancel"), UIMainButton.Style.Negative, null, true);
        popup.AddButton(UIUtil.FormatHcCurrencyString(hardCurrency, true), UIMainButton.Style.Friendly, onAccept, true);
    }

    public void OpenMissionsScreenSelectLTM()
    {
        MissionsScreen.Open().SelectLimitedTimeMissions();
    }

    public void ShowPausePopup()
    {
        PausePopup.Open();
    }

    public void OpenCutsceneScreen(List<string> cutscenes, Action onDone)
    {
        CutsceneScreen.Open(cutscenes, onDone);
    }

    public void OpenEventScreen(MissionData mission, bool withFade)
    {
        EventScreen.Open(mission);
    }

    /// <summary>
    /// Opens the HUD of a new level in place of the last one's.
    /// </summary>
    public void OpenHudScreen()
    {
        CloseHudScreen();
        hud = HudScreen.Open();
    }

    public void CloseHudScreen()
    {
        if (hud != null)
        {
            hud.Close();
        }
    }

    public static NUIManager Create(Transform parent)
    {
        GameObject go = new GameObject("Nui");
        go.transform.parent = parent;
        Camera camera = go.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = Screen.height / 2f;
        NUIManager nui = go.AddComponent<NUIManager>();
        nui.uiCamera = go.AddComponent<UICamera>();
        nui.colors = go.AddComponent<UIColors>();
        nui.effectsManager = new NUIEffectsManager();
        return nui;
    }
}
