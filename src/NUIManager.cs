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

    public void OpenHudScreen()
    {
        hud = HudScreen.Open();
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
