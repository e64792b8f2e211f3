/*
 * Drives a screen-space displacement effect. It owns a temporary render texture sized as a
 * fraction of the screen, gives it to the scene's displacement controller as its render target,
 * and feeds that texture and a strength factor into the shared compose material. Init creates the
 * texture before attaching it, and Destroy releases it. Tick and PatchCompose both pull the
 * current settings through UpdateSettings, which rebuilds the texture only when the scale changes.
 * Show and Hide switch the displacement controller together with a pair of opposite global shader
 * keywords.
 */
using UnityEngine;

public class BlastWavePostEffect : PostEffect 
{
    public const int PASS_COUNT = 1;

    private RenderTexture _displacementRT;

    /// <summary>
    /// Fraction of the screen size used for the displacement texture; 0.5 on a 1920x1080 screen
    /// gives 960x540.
    /// </summary>
    private float _renderTextureScale = 0.5f;
   
    private float _displacementFactor = 0.05f;

	public override void Init (PostEffectSettings settings, Camera postProcessManagerCamera, RenderTextureManager renderTextureManager) 
    {
		base.Init (settings, postProcessManagerCamera, renderTextureManager);
		CreateRT();
		ApplyRTToCamera();
	}
	
	public override void Destroy () 
    {
		base.Destroy ();
		DestroyRT();
	}

	private void CreateRT() 
    {
        int rtWidth = Mathf.FloorToInt(Screen.width * _renderTextureScale);  
        int rtHeight = Mathf.FloorToInt(Screen.height * _renderTextureScale);

		CreateRT (rtWidth, rtHeight, RenderTextureFormat.ARGB32);
	}
	
	private void CreateRT(int width, int height, RenderTextureFormat format) 
    {
		// An existing texture whose size and format already match is kept as is, so repeated calls
		// with unchanged values neither release nor clear it.
		if (_displacementRT != null) 
        {
			if (_displacementRT.width == width && _displacementRT.height == height && _displacementRT.format == format) 
				return;
		
            RenderTexture.ReleaseTemporary(_displacementRT);
		}
		
        // No depth buffer is requested, and the texture is cleared right away because a temporary
        // texture can come back holding earlier contents.
        _displacementRT = RenderTexture.GetTemporary(width, height, 0, format);
		
		ClearRT();
	}
	
	private void DestroyRT() 
    {
		if (_displacementRT == null)
			return;

        RenderTexture.ReleaseTemporary(_displacementRT);
		_displacementRT = null;
	}
	
	private void ClearRT() 
    {
		if (_displacementRT == null)
			return;
		
		// Clears colour and depth over the whole texture to the displacement camera controller's
		// clear colour and depth 1, leaving this texture as the active render target.
		RenderTexture.active = _displacementRT;
		GL.Viewport(new Rect(0, 0, _displacementRT.width, _displacementRT.height));
        GL.Clear(true, true, DisplacementCameraController.CLEAR_COLOR, 1f);
	}

	private void ApplyRTToCamera() 
    {
        // Without a scene or displacement controller the texture is not attached to any camera and
        // is only bound to the compose material.
        if (!Scene.Exists() || Scene.PostEffects == null || Scene.PostEffects.displacement == null)
			return;

        Scene.PostEffects.displacement.SetTarget(_displacementRT);
	}

	private void UpdateSettings (BlastWavePostEffectSettings settings)
    {
        // Exact float comparison: any change in scale recreates the texture and re-attaches it to
        // the camera, while the factor is simply copied on every call.
        if (_renderTextureScale != settings.RenderTextureScale)
            ApplyRenderTextureScale (settings.RenderTextureScale);

        _displacementFactor = settings.DisplacementFactor;
	}
	
	private void ApplyAllSettings () 
    {
        ApplyRenderTextureScale (_renderTextureScale);
	}

    private void ApplyRenderTextureScale(float scale) 
    {
        _renderTextureScale = scale;
        
        int rtWidth = Mathf.FloorToInt(Screen.width * scale);  
        int rtHeight = Mathf.FloorToInt(Screen.height * scale);  

        CreateRT (rtWidth, rtHeight, RenderTextureFormat.ARGB32);
        ApplyRTToCamera();
    }
	
	public override void Show () 
    {
		base.Show ();

        if (Scene.Exists() && Scene.PostEffects != null && Scene.PostEffects.displacement != null)
            Scene.PostEffects.displacement.SetActive(true);

        Shader.EnableKeyword ("DISPLACEMENT_ENABLED");
        Shader.DisableKeyword ("DISPLACEMENT_DISABLED");
	}
	
	public override void Hide () 
    {
		base.Hide ();

        if (Scene.Exists() && Scene.PostEffects != null && Scene.PostEffects.displacement != null)
            Scene.PostEffects.displacement.SetActive(false);

        Shader.EnableKeyword ("DISPLACEMENT_DISABLED");
        Shader.DisableKeyword ("DISPLACEMENT_ENABLED");
	}
	
	/// <summary>
	/// Always returns DontReset, since a scale change is handled by UpdateSettings recreating the
	/// texture.
	/// </summary>
	public override PipelineResetStatus Tick (PostEffectSettings settings) 
    {
        BlastWavePostEffectSettings blastWavePostEffectSettings = settings as BlastWavePostEffectSettings;
        UpdateSettings (blastWavePostEffectSettings);

        return PipelineResetStatus.DontReset;
	}
	
	public override void PatchCompose(PostEffectSettings settings, Material composeMaterial) 
    {
        // Null settings switch the effect off instead of patching the material.
        if (settings == null)
        {
            Hide();
            return;
        }

        BlastWavePostEffectSettings blastWavePostEffectSettings = settings as BlastWavePostEffectSettings;
        UpdateSettings (blastWavePostEffectSettings);

        composeMaterial.SetTexture ("_DisplacementTex", _displacementRT);
        composeMaterial.SetFloat ("_DisplacementFactor", _displacementFactor);
	}
	
	public override int GetPassCount () 
    {
		return PASS_COUNT;
	}
}
