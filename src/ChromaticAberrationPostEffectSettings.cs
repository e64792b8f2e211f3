/*
 * Settings for the chromatic aberration pass: a single aberration amount, copied onto another
 * object of this type or blended linearly between two, for ChromaticAberrationPostEffect.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
[AddComponentMenu ("Helios/PostProcess/ChromaticAberration")]
public class ChromaticAberrationPostEffectSettings : PostEffectSettings
{
    public float aberration = 1.0f;

    public override void Clone (PostEffectSettings other)
    {
        ChromaticAberrationPostEffectSettings settings = (ChromaticAberrationPostEffectSettings)other;

        settings.enabled = this.enabled;
        settings.aberration = aberration;
    }

    public override Type GetPostEffectType ()
    {
        return typeof(ChromaticAberrationPostEffect);
    }

    public override void Blend (PostEffectSettings fromSettings, PostEffectSettings toSettings, float lerpTime)
    {
        ChromaticAberrationPostEffectSettings src = (ChromaticAberrationPostEffectSettings)fromSettings;
        ChromaticAberrationPostEffectSettings dst = (ChromaticAberrationPostEffectSettings)toSettings;

        enabled = src.enabled || dst.enabled;
        // The time is clamped to 0..1; aberrations 0 and 2 at time 0.75 give 1.5.
        aberration = Mathf.Lerp (src.aberration, dst.aberration, Mathf.Clamp01 (lerpTime));
    }
}
