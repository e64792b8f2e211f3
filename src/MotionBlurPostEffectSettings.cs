/*
 * Holds the motion blur values for one post-process configuration and tells the pipeline that they
 * drive MotionBlurPostEffect. Clone copies the four values onto another component of this type.
 * Blend mixes two such components into this one: the scale is interpolated, while the stretch flag
 * and the layer mask take the union of both ends.
 */
using System;
using UnityEngine;

[AddComponentMenu("Renneren/PostProcess/MotionBlurPostEffectSettings")]
[ExecuteInEditMode]
public class MotionBlurPostEffectSettings : PostEffectSettings
{
    public enum VelocityBufferSize
    {
        Quarter,
        Half
    }

    public VelocityBufferSize velocityBufferSize;

    [Range(0.0f, 4.0f)]
    public float blurScale = 1.0f;

    public bool stretchBlurredGeometry = false;

    public LayerMask cullingMask = -1;

    public MotionBlurPostEffectSettings()
        : base()
    {
    }

    public override void Clone(PostEffectSettings other)
    {
        base.Clone(other);
        // The cast throws InvalidCastException if other is a settings component of another type.
        MotionBlurPostEffectSettings oth = (MotionBlurPostEffectSettings)other;
        oth.velocityBufferSize = velocityBufferSize;
        oth.blurScale = blurScale;
        oth.stretchBlurredGeometry = stretchBlurredGeometry;
        oth.cullingMask = cullingMask;
    }

    public override Type GetPostEffectType()
    {
        return typeof(MotionBlurPostEffect);
    }

    public override void Blend(PostEffectSettings fromSettings, PostEffectSettings toSettings, float lerpTime)
    {
        base.Blend(fromSettings, toSettings, lerpTime);

        MotionBlurPostEffectSettings from = (MotionBlurPostEffectSettings)fromSettings;
        MotionBlurPostEffectSettings to = (MotionBlurPostEffectSettings)toSettings;

        blurScale = Mathf.Lerp(from.blurScale, to.blurScale, lerpTime);
        stretchBlurredGeometry = from.stretchBlurredGeometry || to.stretchBlurredGeometry;
        // Masks 0b0011 and 0b0100 give 0b0111 for every blend factor, so the layers of both ends
        // stay in the mask for the whole blend.
        cullingMask = (LayerMask)((int)from.cullingMask | (int)to.cullingMask);
    }
}
