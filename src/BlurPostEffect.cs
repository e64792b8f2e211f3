/*
 * Implements a full-screen separable Gaussian blur as numbered passes that alternate horizontal
 * and vertical blurs between two textures, ending in the vertical texture that PatchCompose gives
 * the compose material. Init reads blur quality and size once to fix the pass count and texture
 * sizes. For quarter size it adds a leading copy pass into a half-size intermediate texture, so
 * the blur itself runs at quarter resolution. DoPass hides that extra pass by shifting the index
 * back by one, Tick asks for a pipeline reset when size or quality differs from Init, and Destroy
 * frees the materials Init created.
 */
using UnityEngine;

public class BlurPostEffect : PostEffect
{
    private const string SEPARABLE_BLUR_SHADER = "Helios/Post Effect/Separable Gaussian Blur";
    private const string BLIT_COPY_SHADER = "Hidden/BlitCopy";

    private BlurPostEffectSettings.BlurSize _blurSize;
    private BlurPostEffectSettings.BlurQuality _blurQuality;
    private Material _blitMaterial;
    private Material _blurMaterial;

    private RenderTextureWrapper _intermediateTexture;
    private RenderTextureWrapper _verticalBlurTexture;
    private RenderTextureWrapper _horizontalBlurTexture;
    /// <summary>
    /// -1 until Init; then 2, 4 or 6, plus one for quarter size.
    /// </summary>
    private int _passCount = -1;

    protected BlurPostEffect () : base ()
    { /* empty */
    }

    protected RenderTextureWrapper verticalBlurTexture
    { get { return _verticalBlurTexture; } }
    
    protected RenderTextureWrapper horizontalBlurTexture
    { get { return _horizontalBlurTexture; } }
    
    /// <summary>
    /// One horizontal/vertical pair per quality step: Low 2, Medium 4, High 6; an unlisted value
    /// falls back to 2.
    /// </summary>
    private static int BlurQualityToPassCount (BlurPostEffectSettings.BlurQuality blurQuality)
    {
        switch (blurQuality)
        {
            case BlurPostEffectSettings.BlurQuality.High :
                return 6;
            case BlurPostEffectSettings.BlurQuality.Medium :
                return 4;
            case BlurPostEffectSettings.BlurQuality.Low :
                return 2;
        }
        return 2; // might as well say something logical here
    }

    public override int GetPassCount ()
    { return _passCount; }

    public override void Init (
                                            PostEffectSettings settings, 
                                            Camera postProcessManagerCamera, 
                                            RenderTextureManager renderTextureManager
                                        )
    {
        BlurPostEffectSettings blurSettings = settings as BlurPostEffectSettings;

        _blurSize = blurSettings.blurSize;
        _blurQuality = blurSettings.blurQuality;
        _passCount = BlurQualityToPassCount (_blurQuality);

        int screenWidth;
        int screenHeight;
        PostProcessManager.GetScreenSize (out screenWidth, out screenHeight);

        switch (_blurSize)
        {
            case BlurPostEffectSettings.BlurSize.Quarter :
                // Example: Medium at quarter size runs 5 passes, with index 0 being the copy.
                _passCount++; // do an extra pass (for blit)

                // The intermediate texture is half the screen size and the blur textures below are
                // halved again, e.g. 1920×1080 gives 960×540, then 480×270.
                screenWidth  /= 2;
                screenHeight /= 2;
                _intermediateTexture = renderTextureManager.RegisterRenderTextureDemand (new PostEffectTextureRequirement (
                                                                                                        screenWidth, 
                                                                                                        screenHeight, 
                                                                                                        1 /* no depth */,
                                                                                                        false, 
                                                                                                        RenderTextureFormat.Default
                                                                                                    )
                                                                                                );

                // Load and allocate blit stuff
                _blitMaterial = new Material (Shader.Find (BLIT_COPY_SHADER));
                _blitMaterial.name = GetType () + " Blit Material";
                _blitMaterial.hideFlags = HideFlags.HideAndDontSave;

                // goto next reduction scale
                screenWidth  /= 2;
                screenHeight /= 2;
                break;

            // Half size halves once; any other size keeps the blur textures at full screen size.
            case BlurPostEffectSettings.BlurSize.Half :
                screenWidth  /= 2;
                screenHeight /= 2;
                break;
        }

        _horizontalBlurTexture = renderTextureManager.RegisterRenderTextureDemand (new PostEffectTextureRequirement (
                                                                screenWidth, 
                                                                screenHeight, 
                                                                1 /* no depth */,
                                                                false, 
                                                                RenderTextureFormat.Default
                                                            )
                                                        );

        // Every pass sequence ends on a vertical blur, so this texture holds the final result.
        _verticalBlurTexture = renderTextureManager.RegisterRenderTextureDemand (new PostEffectTextureRequirement (
                                                                screenWidth, 
                                                                screenHeight, 
                                                                2 /* need depth */,
                                                                true, 
                                                                RenderTextureFormat.Default
                                                            )
                                                        );

        _blurMaterial = new Material (Shader.Find (SEPARABLE_BLUR_SHADER));
        _blurMaterial.name = GetType () + " Blur Material";
        _blurMaterial.hideFlags = HideFlags.HideAndDontSave;
    }

    public override void Destroy ()
    {
        // _blitMaterial is created only for quarter size, so it can be null here.
        if (null != _blitMaterial)
        {
            Object.DestroyImmediate (_blitMaterial);
            _blitMaterial = null;
        }
        if (null != _blurMaterial)
        {
            Object.DestroyImmediate (_blurMaterial);
            _blurMaterial = null;
        }
    }

    public override void Show ()
    {
        base.Show ();
        Shader.EnableKeyword ("BLUR_ENABLED");
        Shader.DisableKeyword ("BLUR_DISABLED");
    }

    public override void Hide ()
    {
        base.Hide ();
        Shader.DisableKeyword ("BLUR_ENABLED");
        Shader.EnableKeyword ("BLUR_DISABLED");
    }

    protected void HorizontalBlur (BlurPostEffectSettings settings, RenderTextureWrapper source, RenderTextureWrapper destination)
    {
        // Dividing by the source width makes blurSpread a spread in source texels, so the same
        // value covers the same number of texels at any resolution.
        float offset = settings.blurSpread / source.Width ();
        _blurMaterial.SetVector ("offsets", new Vector4 (offset, 0f, 0f, 0f));
        RenderTextureManager.Blit (source, destination, _blurMaterial, 0);
    }

    protected void VerticalBlur (BlurPostEffectSettings settings, RenderTextureWrapper source, RenderTextureWrapper destination)
    {
        float offset = settings.blurSpread / source.Height ();
        _blurMaterial.SetVector ("offsets", new Vector4 (0f, offset, 0f, 0f));
        RenderTextureManager.Blit (source, destination, _blurMaterial, 0);
    }

    public override void DoPass (PostEffectSettings settings, RenderTextureWrapper source, RenderTextureWrapper sourceDepth, int passIdx)
    {
        BlurPostEffectSettings blurSettings = settings as BlurPostEffectSettings;

        // At quarter size, pass 0 only copies the full-size source into the intermediate texture,
        // and later passes are shifted down by one so the switch below always sees blur indices
        // starting at 0. Example: passIdx 3 becomes 2, a horizontal blur of the vertical texture.
        if (BlurPostEffectSettings.BlurSize.Quarter == _blurSize)
        {
            if (0 == passIdx)
            {
                RenderTextureManager.Blit (source, _intermediateTexture, _blitMaterial, 0);
                return;
            }
            // Replacing source matters only for case 0, the first blur, which then reads the
            // downsampled copy instead of the screen.
            source = _intermediateTexture;
            passIdx--;
        }   // end if

        // Case 0 blurs the input; after that, odd indices blur horizontal into vertical and even
        // ones blur vertical into horizontal. Indices above 5 do nothing.
        switch (passIdx)
        {
            case 0 :
                HorizontalBlur (blurSettings, source, _horizontalBlurTexture);
                break;
                    
            case 2 :
            case 4 :
                HorizontalBlur (blurSettings, _verticalBlurTexture, _horizontalBlurTexture);
                break;

            case 1 :
            case 3 :
            case 5 :
                VerticalBlur (blurSettings, _horizontalBlurTexture, _verticalBlurTexture);
                break;
        }
    }

    public override PipelineResetStatus Tick (PostEffectSettings settings)
    {
        BlurPostEffectSettings blurSettings = settings as BlurPostEffectSettings;
        // Size decides the texture sizes and whether the copy pass exists, and quality decides the
        // pass count; both are fixed in Init, so a change to either needs a pipeline reset.
        if (blurSettings.blurSize != _blurSize ||
            blurSettings.blurQuality != _blurQuality
        ) { return PipelineResetStatus.CfgChangeRequiresPipelineReset; }
        return PipelineResetStatus.CfgChangeDoesNotRequirePipelineReset;
    }

    public override void PatchCompose (PostEffectSettings settings, Material composeMaterial)
    {
        // Binds the final vertical result, with its scale and offset, to _BlurTexture and
        // _BlurTexture_ST on the compose material.
        _verticalBlurTexture.ApplyToMaterial (composeMaterial, "_BlurTexture", "_BlurTexture_ST");
    }
}
