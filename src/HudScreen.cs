using UnityEngine;

/// <summary>
/// The in-mission heads-up display, with the title that names a boss.
/// </summary>
public class HudScreen : NUIScreen
{
    private UILabel _bossName;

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
