/*
 * Settings for a blur pass: size, quality and spread. They can be copied onto another blur
 * settings object or blended between two of them, and BlurPostEffect is the effect they drive.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
[AddComponentMenu ("Helios/PostProcess/Blur")]
public class BlurPostEffectSettings : PostEffectSettings
{
    public enum BlurSize
    {
        Full,
        Half,
        Quarter
    }

    public enum BlurQuality
    {
        Low,
        Medium,
        High
    }

    public BlurSize blurSize = BlurSize.Half;
    public BlurQuality blurQuality = BlurQuality.Medium;
    public float blurSpread = 1.0f;

    /// <summary>
    /// This copies onto other, not from it; other must be a BlurPostEffectSettings.
    /// </summary>
    public override void Clone (PostEffectSettings other)
    {
        BlurPostEffectSettings settings = (BlurPostEffectSettings)other;

        settings.enabled = this.enabled;
        settings.blurSize = blurSize;
        settings.blurQuality = blurQuality;
        settings.blurSpread = blurSpread;
    }

    public override Type GetPostEffectType ()
    {
        return typeof(BlurPostEffect);
    }

    /// <summary>
    /// Size and quality cannot be interpolated, so they come from the target settings.
    /// </summary>
    public override void Blend (PostEffectSettings fromSettings, PostEffectSettings toSettings, float lerpTime)
    {
        BlurPostEffectSettings src = (BlurPostEffectSettings)fromSettings;
        BlurPostEffectSettings dst = (BlurPostEffectSettings)toSettings;

        // The effect is on if either end has it on, so it does not switch off partway through a
        // blend.
        enabled = src.enabled || dst.enabled;
        blurSize = dst.blurSize;
        blurQuality = dst.blurQuality;
        // Only the spread is interpolated. Spreads 1 and 3 at time 0.5 give 2, and a time of 1.7
        // is clamped to 1, which gives 3.
        blurSpread = Mathf.Lerp (src.blurSpread, dst.blurSpread, Mathf.Clamp01 (lerpTime));
    }
}
