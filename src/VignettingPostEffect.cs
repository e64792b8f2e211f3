/*
 * Switches a pair of global shader keywords on Show and Hide, and PatchCompose writes the inverted
 * vignette color into the compose material.
 */
using UnityEngine;

public class VignettingPostEffect : PostEffect
{
    private VignettingPostEffect()
    {
    }

    public override void Show()
    {
        base.Show();
        Shader.EnableKeyword("VIGNETTING_ENABLED");
        Shader.DisableKeyword("VIGNETTING_DISABLED");
    }

    public override void Hide()
    {
        base.Hide();
        Shader.DisableKeyword("VIGNETTING_ENABLED");
        Shader.EnableKeyword("VIGNETTING_DISABLED");
    }

    public override void PatchCompose(PostEffectSettings settings, Material composeMaterial)
    {
        // White minus the color inverts every channel, alpha too: (0.2, 0.2, 0.2, 1) becomes (0.8,
        // 0.8, 0.8, 0).
        composeMaterial.SetColor("_VignetteColor", Color.white - (settings as VignettingPostEffectSettings).vignetteColor);
    }
}
