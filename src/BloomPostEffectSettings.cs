/*
 * Holds a bloom pass's settings, copies them onto another settings object of the same kind, and
 * names BloomPostEffect as the effect that uses them. Blend overwrites this object with a mix of
 * two others, so it can serve as the running result of a transition.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
[AddComponentMenu ("Helios/PostProcess/Bloom")]
public class BloomPostEffectSettings : PostEffectSettings
{
    public enum BloomSize
    {
        Large,
        Medium
    }

    public enum BlurQuality
    {
        Low,
        Medium,
        High
    }

    public BloomSize bloomSize = BloomSize.Medium;
    public BlurQuality blurQuality = BlurQuality.Medium;
    public float blurSpread = 1.0f;
    public float intensity = 1.0f;
    public float blackThreshold = 0.5f;
    public Vector4 saturation = new Vector4 (1f, 1f, 1f, 1f);
    public bool masked;

    /// <summary>
    /// This copies onto other, not from it; other must be a BloomPostEffectSettings or the cast
    /// throws.
    /// </summary>
    public override void Clone (PostEffectSettings other)
    {
        BloomPostEffectSettings settings = (BloomPostEffectSettings)other;

        settings.enabled = this.enabled;
        settings.bloomSize = bloomSize;
        settings.blurQuality = blurQuality;
        settings.blurSpread = blurSpread;
        settings.intensity = intensity;
        settings.blackThreshold = blackThreshold;
        settings.saturation = saturation;
        settings.masked = masked;
    }

    public override Type GetPostEffectType ()
    {
        return typeof(BloomPostEffect);
    }

    /// <summary>
    /// Sizes, quality and masking cannot be interpolated, so they come from the target settings.
    /// </summary>
    public override void Blend (PostEffectSettings fromSettings, PostEffectSettings toSettings, float lerpTime)
    {
        // Clamping makes a time above 1 give the target's values and a time below 0 the source's;
        // 0.25 between intensities 1 and 2 gives 1.25.
        lerpTime = Mathf.Clamp01 (lerpTime);

        BloomPostEffectSettings src = (BloomPostEffectSettings)fromSettings;
        BloomPostEffectSettings dst = (BloomPostEffectSettings)toSettings;

        // The effect stays on through the whole blend if either end has it on.
        enabled = src.enabled || dst.enabled;
        bloomSize = dst.bloomSize;
        blurQuality = dst.blurQuality;
        masked = dst.masked;
        blurSpread = Mathf.Lerp (src.blurSpread, dst.blurSpread, lerpTime);
        intensity = Mathf.Lerp (src.intensity, dst.intensity, lerpTime);
        blackThreshold = Mathf.Lerp (src.blackThreshold, dst.blackThreshold, lerpTime);
        saturation = Vector4.Lerp (src.saturation, dst.saturation, lerpTime);
    }
}
