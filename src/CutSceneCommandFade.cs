/*
 * Fades the screen in over fadeInTime on Begin and keeps the command running while the fader is
 * busy. Once that fade ends, it starts a fadeOutTime fade out and finishes.
 */
using UnityEngine;

public sealed class CutSceneCommandFade : CutSceneCommand
{
    public float fadeInTime = 0.05f;
    public float fadeOutTime = 0.6f;

    public override void Begin()
    {
        Main.Instance.Nui.fader.FadeIn(fadeInTime);

        base.Begin();
    }

    public override bool Next()
    {
        if (!Main.Instance.Nui.fader.IsFading())
        {
            Main.Instance.Nui.fader.FadeOut(fadeOutTime);
            return false;
        }

        return true;
    }
}
