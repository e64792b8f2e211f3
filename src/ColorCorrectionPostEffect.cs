/*
 * Adds color correction as a compose-only effect: Show and Hide switch the global keyword pair,
 * and PatchCompose binds the settings' colorCorrectionRamp texture to _ColorCorrectionTex on the
 * compose material.
 */
using UnityEngine;

public class ColorCorrectionPostEffect : PostEffect
{
    private ColorCorrectionPostEffect () : base ()
    { /* empty */
    }

    public override void Show ()
    {
        Shader.EnableKeyword ("COLOR_CORRECTION_ENABLED");
        Shader.DisableKeyword ("COLOR_CORRECTION_DISABLED");
        base.Show ();
    }

    public override void Hide ()
    {
        base.Hide ();
        Shader.DisableKeyword ("COLOR_CORRECTION_ENABLED");
        Shader.EnableKeyword ("COLOR_CORRECTION_DISABLED");
    }

    public override void PatchCompose (PostEffectSettings settings, Material composeMaterial)
    {
        ColorCorrectionPostEffectSettings ccSettings = settings as ColorCorrectionPostEffectSettings;
        composeMaterial.SetTexture ("_ColorCorrectionTex", ccSettings.colorCorrectionRamp);
    }
}
