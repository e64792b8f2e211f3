/*
 * Extends bloom so that, when a dirty-lens texture with positive intensity is configured, the last
 * vertical blur pass runs through a separate blur material that also receives that texture and
 * intensity. Every other pass goes through the base class. Tick refreshes the glare flag before
 * delegating to the base Tick, so it must run before a frame's passes for DoPass to see the
 * current settings.
 */
using UnityEngine;

public class BloomWithLensGlarePostEffect : BloomPostEffect
{
    private const string SEPARABLE_BLUR_DIRTY_GLARE_SHADER = "Helios/Post Effect/Separable Gaussian Blur (Dirty Lens Glare)";

    /// <summary>
    /// Set only in Tick; it stays false until the first Tick, so passes before then use the plain
    /// blur.
    /// </summary>
    private bool _haveDirtyLensGlare = false;
    private Material _bloomBlurDirtyGlareMaterial;

    protected BloomWithLensGlarePostEffect () : base ()
    { /* empty */
    }

    public override void Init (
                                            PostEffectSettings settings, 
                                            Camera postProcessManagerCamera, 
                                            RenderTextureManager renderTextureManager
                                        )
    {
        base.Init (settings, postProcessManagerCamera, renderTextureManager);

        _bloomBlurDirtyGlareMaterial = new Material (Shader.Find (SEPARABLE_BLUR_DIRTY_GLARE_SHADER));
        _bloomBlurDirtyGlareMaterial.name = GetType () + " Bloom Blur (Dirty Lens Glare) Material";
        _bloomBlurDirtyGlareMaterial.hideFlags = HideFlags.HideAndDontSave;
    }

    public override void Destroy ()
    {
        if (null != _bloomBlurDirtyGlareMaterial)
        {
            Object.DestroyImmediate (_bloomBlurDirtyGlareMaterial);
            _bloomBlurDirtyGlareMaterial = null;
        }
        // This class's material is released first, then the base class frees its two.
        base.Destroy ();
    }

    protected void VerticalBloomBlurWithDirtyLensGlare (BloomWithLensGlarePostEffectSettings settings, RenderTextureWrapper source, RenderTextureWrapper destination)
    {
        float offset = settings.blurSpread / source.Height ();
        _bloomBlurDirtyGlareMaterial.SetVector ("offsets", new Vector4 (0f, offset, 0f, 0f));
        _bloomBlurDirtyGlareMaterial.SetFloat ("_DirtyLensGlareIntensity", settings.dirtyIntensity);
        _bloomBlurDirtyGlareMaterial.SetTexture ("_DirtyLensGlareTexture", settings.dirtyTexture);
        RenderTextureManager.Blit (source, destination, _bloomBlurDirtyGlareMaterial, 0);
    }
    public override void DoPass (PostEffectSettings settings, RenderTextureWrapper source, RenderTextureWrapper sourceDepth, int passIdx)
    {
        BloomWithLensGlarePostEffectSettings bloomSettings = settings as BloomWithLensGlarePostEffectSettings;

        // The base pass counts are 3, 5 and 7, so the last index is always 2, 4 or 6 and this
        // check only matches the final vertical blur.
        bool lastPass = passIdx == (GetPassCount () - 1);

        switch (passIdx)
        {
            case 2 :
            case 4 :
            case 6 :
                if (true == lastPass && true == _haveDirtyLensGlare)
                {
                    // Reads and writes the same textures as the base vertical pass, so
                    // PatchCompose still finds the result in the vertical texture.
                    VerticalBloomBlurWithDirtyLensGlare (bloomSettings, horizontalBloomTexture, verticalBloomTexture);
                    return;
                }
                break;
        }   // end switch

        base.DoPass (settings, source, sourceDepth, passIdx);
    }

    public override PipelineResetStatus Tick (PostEffectSettings settings)
    {
        BloomWithLensGlarePostEffectSettings bloomSettings = settings as BloomWithLensGlarePostEffectSettings;
        // Glare is on only when there is a texture and an intensity above zero; an intensity of
        // zero or below turns it off.
        _haveDirtyLensGlare = null != bloomSettings.dirtyTexture && 0f < bloomSettings.dirtyIntensity;

        return base.Tick (settings);
    }
}
