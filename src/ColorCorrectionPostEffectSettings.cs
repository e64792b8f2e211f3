using UnityEngine;
using System;

[ExecuteInEditMode]
[AddComponentMenu ("Helios/PostProcess/ColorCorrection")]
public class ColorCorrectionPostEffectSettings : PostEffectSettings
{
    public Texture colorCorrectionRamp;

    public override void Clone (PostEffectSettings other)
    {
        ColorCorrectionPostEffectSettings settings = (ColorCorrectionPostEffectSettings)other;

        settings.enabled = this.enabled;
        settings.colorCorrectionRamp = colorCorrectionRamp;
    }

    public override Type GetPostEffectType ()
    {
        return typeof(ColorCorrectionPostEffect);
    }

    /// <summary>
    /// A ramp cannot be interpolated, so the blend takes the source ramp until halfway and the target
    /// ramp from then on.
    /// </summary>
    public override void Blend (PostEffectSettings fromSettings, PostEffectSettings toSettings, float lerpTime)
    {
        ColorCorrectionPostEffectSettings src = (ColorCorrectionPostEffectSettings)fromSettings;
        ColorCorrectionPostEffectSettings dst = (ColorCorrectionPostEffectSettings)toSettings;

        enabled = src.enabled || dst.enabled;
        colorCorrectionRamp = lerpTime < 0.5f ? src.colorCorrectionRamp : dst.colorCorrectionRamp;
    }
}
