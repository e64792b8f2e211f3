using System;

/// <summary>
/// The game's events. Each starts with an empty handler, so raising one never needs a check.
/// </summary>
public class Events
{
    public Action onAppSuspended = delegate { };
    public Action onCameraLateUpdate = delegate { };
    public Action onFinishTutorial = delegate { };
    // before, now
    public Action<int, int> onHardCurrencyChanged = delegate { };
    public Action<int, int> onSoftCurrencyChanged = delegate { };
    // isHC, amount, price
    public Action<bool, int, decimal> onIapPurchased = delegate { };
    public Action<MissionData> onMissionStarted = delegate { };
    public Action<Mission.ExitReason, MissionData, Mission.Difficulty> onMissionFinished = delegate { };
}
