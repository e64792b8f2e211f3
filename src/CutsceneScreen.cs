using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays cutscenes one after another, each for CutsceneTime seconds of real time, marks each as
/// shown, then closes and runs what comes next.
/// </summary>
public class CutsceneScreen : NUIScreen
{
    public const float CutsceneTime = 1f;

    private Queue<string> _cutscenes;
    private Action _onDone;
    private float _started;

    public string playing { get; private set; }

    public static CutsceneScreen Open(List<string> cutscenes, Action onDone)
    {
        CutsceneScreen screen = NUIWindow.Open<CutsceneScreen>();
        screen._cutscenes = new Queue<string>(cutscenes);
        screen._onDone = onDone;
        screen.Next();
        return screen;
    }

    private void Next()
    {
        if (_cutscenes.Count == 0)
        {
            Close();
            _onDone();
            return;
        }

        playing = _cutscenes.Dequeue();
        _started = Time.realtimeSinceStartup;
        Main.Instance.PlayerInfo.missions.GetCutscenesShown().Add(playing);
    }

    private void Update()
    {
        if (Time.realtimeSinceStartup - _started >= CutsceneTime)
        {
            Next();
        }
    }
}
