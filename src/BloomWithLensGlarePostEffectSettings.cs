/*
 * Adds a dirt texture and its intensity to the bloom settings and points to
 * BloomWithLensGlarePostEffect. Copying and blending run the bloom part through the base class
 * first.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
[AddComponentMenu ("Helios/PostProcess/BloomWithLensGlare")]
public class BloomWithLensGlarePostEffectSettings : BloomPostEffectSettings
{
    public Texture dirtyTexture;
    public float dirtyIntensity = 1.0f;

    public override void Clone (PostEffectSettings other)
    {
        // base.Clone casts other only to the bloom type, so the cast below still needs other to be
        // of this derived type.
        base.Clone (other);
        BloomWithLensGlarePostEffectSettings settings = (BloomWithLensGlarePostEffectSettings)other;

        settings.dirtyTexture = dirtyTexture;
        settings.dirtyIntensity = dirtyIntensity;
    }

    public override Type GetPostEffectType ()
    {
        return typeof(BloomWithLensGlarePostEffect);
    }

    /// <summary>
    /// The dirt texture cannot be interpolated, so it comes from the source settings.
    /// </summary>
    public override void Blend (PostEffectSettings fromSettings, PostEffectSettings toSettings, float lerpTime)
    {
        base.Blend (fromSettings, toSettings, lerpTime);

        BloomWithLensGlarePostEffectSettings src = (BloomWithLensGlarePostEffectSettings)fromSettings;
        BloomWithLensGlarePostEffectSettings dst = (BloomWithLensGlarePostEffectSettings)toSettings;

        dirtyTexture = src.dirtyTexture;
        // The time is clamped again because base.Blend clamped only its own copy of lerpTime.
        dirtyIntensity = Mathf.Lerp (src.dirtyIntensity, dst.dirtyIntensity, Mathf.Clamp01 (lerpTime));
    }
}
