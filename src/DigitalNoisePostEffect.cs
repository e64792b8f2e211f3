/*
 * Applies a digital noise overlay. Tick copies a mask, two noise textures and two UV projection
 * vectors from its settings into fields, and PatchCompose writes those fields into the compose
 * material, so the material shows whatever the last Tick stored. Show and Hide switch a pair of
 * opposite global shader keywords.
 */
using UnityEngine;

public class DigitalNoisePostEffect : PostEffect {
	
	private Texture _mask;
	
	private Texture _random;
	private Texture _noise;
	
	private Vector4 _randomUVProjection;
	private Vector4 _noiseUVProjection;

	/// <summary>
	/// The private constructor stops code outside this class from creating the effect with new.
	/// </summary>
	private DigitalNoisePostEffect () {
	}
	
	public override void Show () 
    {		
		base.Show ();
		
		Shader.EnableKeyword ("DIGITAL_NOISE_ENABLED");
       	Shader.DisableKeyword ("DIGITAL_NOISE_DISABLED");
	}
		
	public override void Hide () 
    {	
		base.Hide ();
        
        Shader.DisableKeyword ("DIGITAL_NOISE_ENABLED");
		Shader.EnableKeyword ("DIGITAL_NOISE_DISABLED");
	}
	
	public override PipelineResetStatus Tick (PostEffectSettings settingsBase) 
    {
		DigitalNoisePostEffectSettings digitalNoiseSettings = settingsBase as DigitalNoisePostEffectSettings;
		
		_mask = digitalNoiseSettings.mask;
		_random = digitalNoiseSettings.random;
		_noise = digitalNoiseSettings.noise;
		
        _randomUVProjection = digitalNoiseSettings.randomUVProjection;
        _noiseUVProjection = digitalNoiseSettings.noiseUVProjection;

		return PipelineResetStatus.DontReset;
	}
	
	public override void PatchCompose(PostEffectSettings settings, Material composeMaterial) 
    {
	    // Ignores its settings argument and uses the values captured by the last Tick.
	    composeMaterial.SetTexture ("_MaskTex", _mask);
		composeMaterial.SetTexture ("_RandomTex", _random);
		composeMaterial.SetTexture ("_NoiseTex", _noise);
		// The random texture's projection is bound as _NoiseUV1Projection and the noise texture's
		// as _NoiseUV2Projection.
		composeMaterial.SetVector ("_NoiseUV1Projection", _randomUVProjection);
		composeMaterial.SetVector ("_NoiseUV2Projection", _noiseUVProjection);
	}
}
