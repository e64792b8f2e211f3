/*
 * Stores the textures and UV projection vectors for the digital noise effect and links them to
 * DigitalNoisePostEffect. Clone copies every field into another instance, and Blend mixes two
 * instances into this one.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu ("Helios/PostProcess/DigitalNoiseSettings")]
public class DigitalNoisePostEffectSettings : PostEffectSettings 
{
	public Texture mask;
	
	public Texture random;
	public Texture noise;
	
	[Compact]
	public Vector4 randomUVProjection = new Vector4(0f, 0f, 1f, 1f);
	
	[Compact]
	public Vector4 noiseUVProjection = new Vector4(0f, 0f, 1f, 1f);

	public override void Clone (PostEffectSettings other) 
    {
		DigitalNoisePostEffectSettings digitalNoiseSettings = (DigitalNoisePostEffectSettings)other;
		
        digitalNoiseSettings.enabled = this.enabled;
		digitalNoiseSettings.mask = mask;
		digitalNoiseSettings.random = random;
		digitalNoiseSettings.noise = noise;
        digitalNoiseSettings.randomUVProjection = randomUVProjection;
        digitalNoiseSettings.noiseUVProjection = noiseUVProjection;
	}
	
	public override Type GetPostEffectType () 
    {
		return typeof(DigitalNoisePostEffect);
	}

    public override void Blend(PostEffectSettings fromSettings, PostEffectSettings toSettings, float lerpTime) 
    {
        lerpTime = Mathf.Clamp01 (lerpTime);
        
        DigitalNoisePostEffectSettings src = (DigitalNoisePostEffectSettings)fromSettings;
        DigitalNoisePostEffectSettings dst = (DigitalNoisePostEffectSettings)toSettings;
        
        // The blended settings are enabled if either end is enabled.
        enabled = src.enabled || dst.enabled;

		// Textures are not mixed: the source's textures are kept for the whole blend, while the
		// projection vectors follow the clamped lerp time. A lerpTime of 1 therefore reaches the
		// target's vectors but still shows the source's textures.
		mask = src.mask;
		random = src.random;
		noise = src.noise;
		
		randomUVProjection = Vector4.Lerp (src.randomUVProjection, dst.randomUVProjection, lerpTime);
		noiseUVProjection = Vector4.Lerp (src.noiseUVProjection, dst.noiseUVProjection, lerpTime);
    }
}
