/*
 * Applies a mask in the compose pass without passes of its own. Tick stores its settings, and
 * PatchCompose copies the mask factor and mapping from them into the compose material, so Tick
 * must have run first. Show and Hide switch a pair of opposite global shader keywords.
 */
using UnityEngine;

public class MaskPostEffect : PostEffect {
	
	private MaskPostEffectSettings _settings;
	
	private MaskPostEffect () {
	}

	public override int GetPassCount () {
		// Zero passes: the effect only contributes values to the compose material.
		return 0;
	}
	
	public override void Show () {
		
		base.Show ();

		Shader.EnableKeyword ("MASK_ENABLED");
		Shader.DisableKeyword ("MASK_DISABLED");
	}
		
	public override void Hide () 
    {
		base.Hide ();

        Shader.DisableKeyword ("MASK_ENABLED");
		Shader.EnableKeyword ("MASK_DISABLED");
	}
	
	public override PipelineResetStatus Tick (PostEffectSettings settingsBase) {

		_settings = settingsBase as MaskPostEffectSettings;

		return PipelineResetStatus.DontReset;
	}
	
	public override void PatchCompose(PostEffectSettings settings, Material composeMaterial) {

        composeMaterial.SetFloat("_MaskFactor", _settings.maskFactor);
		composeMaterial.SetVector ("_MaskMapping", _settings.maskMapping);
	}
}
