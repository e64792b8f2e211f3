using UnityEngine;

/// <summary>
/// The in-mission heads-up display, with the title that names a boss, a tip in the centre, the
/// change-cover buttons and the touch zones.
/// </summary>
public class HudScreen : NUIScreen
{
    private UILabel _bossName;
    private UILabel _centerTip;

    public HudTouch hudTouch = new HudTouch();
    public bool isChangeCoverLeftButtonVisible = true;
    public bool isChangeCoverRightButtonVisible = true;

    public static HudScreen Open()
    {
        return NUIWindow.Open<HudScreen>();
    }

    protected override void OnActivate()
    {
        GameObject label = new GameObject("BossName");
        label.transform.parent = transform;
        label.transform.localPosition = new Vector3(0f, 250f, 0f);
        _bossName = label.AddComponent<UILabel>();
        _bossName.alpha = 0f;

        GameObject tip = new GameObject("CenterTip");
        tip.transform.parent = transform;
        _centerTip = tip.AddComponent<UILabel>();
    }

    /// <summary>
    /// Shows the text in the centre of the screen; an empty text hides the tip.
    /// </summary>
    public void ShowCenterTip(string text)
    {
        _centerTip.text = text;
        _centerTip.gameObject.SetActive(text.Length > 0);
    }

    public void SetBossName(string name)
    {
        _bossName.text = name;
    }

    public void FadeBossName(bool fadeOut, float time)
    {
        UIAnimationAlpha fade = _bossName.gameObject.AddComponent<UIAnimationAlpha>();
        fade.from = _bossName.alpha;
        fade.to = fadeOut ? 0f : 1f;
        fade.duration = time;
        fade.Play();
    }
}
