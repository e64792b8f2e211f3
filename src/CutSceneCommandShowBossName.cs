/// <summary>
/// Sets and shows the localized boss name, or fades it out when Name is null or empty, then
/// finishes at once.
/// </summary>
public sealed class CutSceneCommandShowBossName : CutSceneCommand
{
    [Localize] public string Name;
    public float FadeTime = 1.0f;

    public override bool Next()
    {
        bool fadeOut = string.IsNullOrEmpty(Name);
        if (!fadeOut)
        {
            Main.Instance.Nui.hud.SetBossName(Singleton<HdLocalizationManager>.Instance.Localize(Name));
        }

        Main.Instance.Nui.hud.FadeBossName(fadeOut, FadeTime);

        return false;
    }
}
