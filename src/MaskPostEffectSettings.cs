/*
 * Holds the mask strength and mapping for MaskPostEffect. Clone copies the factor, enabled flag
 * and mapping but not debug. Blend is empty, so blending leaves this instance's values unchanged.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
[AddComponentMenu ("Helios/PostProcess/MaskPostEffectSettings")]
public class MaskPostEffectSettings : PostEffectSettings {
	public bool debug;

    public float maskFactor = 1.0f;

	[Compact]
	public Vector4 maskMapping = new Vector4(0f, 0f, 1f, 1f);
	

	public override void Clone (PostEffectSettings other) {
		MaskPostEffectSettings settings = (MaskPostEffectSettings)other;

        settings.maskFactor = maskFactor;
		settings.enabled = this.enabled;
		settings.maskMapping = maskMapping;
	}
	
	public override Type GetPostEffectType () {
		return typeof(MaskPostEffect);
	}
		
	public override void Blend (PostEffectSettings fromSettings, PostEffectSettings toSettings, float lerpTime) {
	}
}
