/*
 * Holds the tunable values for the blast-wave displacement effect, maps itself to
 * BlastWavePostEffect, and supports copying into another instance and blending two instances into
 * this one.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
[AddComponentMenu ("Helios/PostProcess/BlastWave")]
public class BlastWavePostEffectSettings : PostEffectSettings 
{
    public float RenderTextureScale = 0.5f;
	public float DisplacementFactor = 0.05f;
	
	public override void Clone (PostEffectSettings other) 
    {
        // The direct cast throws InvalidCastException if other is a different settings type.
        BlastWavePostEffectSettings blastWavePostEffectSettings = (BlastWavePostEffectSettings)other;

        blastWavePostEffectSettings.enabled = this.enabled;
        blastWavePostEffectSettings.RenderTextureScale = RenderTextureScale;
        blastWavePostEffectSettings.DisplacementFactor = DisplacementFactor;
    }
	
    public override Type GetPostEffectType () 
    {
		return typeof(BlastWavePostEffect);
	}

    public override void Blend(PostEffectSettings fromSettings, PostEffectSettings toSettings, float lerpTime) 
    {
        lerpTime = Mathf.Clamp01 (lerpTime);
        
        BlastWavePostEffectSettings src = (BlastWavePostEffectSettings)fromSettings;
        BlastWavePostEffectSettings dst = (BlastWavePostEffectSettings)toSettings;
        
        // The result stays enabled while either end is enabled. It takes the larger texture scale
        // instead of interpolating, so mid-transition the resolution never drops below either end.
        // Only the factor is interpolated: 0.02 to 0.06 at 0.5 gives 0.04.
        enabled = src.enabled || dst.enabled;        
        RenderTextureScale = Mathf.Max (src.RenderTextureScale, dst.RenderTextureScale);
        DisplacementFactor = Mathf.Lerp(src.DisplacementFactor, dst.DisplacementFactor, lerpTime);
    }
}
