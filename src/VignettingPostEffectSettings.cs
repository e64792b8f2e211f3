/*
 * Holds the vignette colour for a post effect, copies its state into another settings object, and
 * sets itself to a blend between two settings objects.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
[AddComponentMenu ("Helios/PostProcess/Vignetting")]
public class VignettingPostEffectSettings : PostEffectSettings
{
    public Color vignetteColor = Color.black;

    /// <summary>
    /// The argument must be a VignettingPostEffectSettings, or the cast throws
    /// InvalidCastException; values go from this object into the other one.
    /// </summary>
    public override void Clone (PostEffectSettings other)
    {
        VignettingPostEffectSettings settings = (VignettingPostEffectSettings)other;

        settings.enabled = this.enabled;
        settings.vignetteColor = vignetteColor;
    }

    public override Type GetPostEffectType ()
    {
        return typeof(VignettingPostEffect);
    }

    public override void Blend (PostEffectSettings fromSettings, PostEffectSettings toSettings, float lerpTime)
    {
        VignettingPostEffectSettings src = (VignettingPostEffectSettings)fromSettings;
        VignettingPostEffectSettings dst = (VignettingPostEffectSettings)toSettings;

        // The effect stays enabled if either side is. The colour moves with lerpTime clamped to
        // 0..1, so 0.25 gives a colour a quarter of the way from src to dst.
        enabled = src.enabled || dst.enabled;
        vignetteColor = Color.Lerp (src.vignetteColor, dst.vignetteColor, Mathf.Clamp01 (lerpTime));
    }
}
