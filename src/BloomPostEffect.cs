/*
 * Implements a bloom post effect as a sequence of numbered passes. Pass 0 writes a thresholded,
 * scaled copy of the source into a half-resolution brightness texture, and the later passes
 * alternate horizontal and vertical separable blurs between two blur textures, ending in the
 * vertical one that PatchCompose hands to the compose material. Init fixes the pass count and
 * texture sizes from blur quality and bloom size, so Tick asks for a pipeline reset whenever
 * either setting differs from what Init saw. Tick also keeps the global alpha-mask shader keywords
 * in step with the settings, Show and Hide switch the global bloom keywords, and Destroy frees the
 * two materials Init creates.
 */
using UnityEngine;

public class BloomPostEffect : PostEffect
{
    private const string SEPARABLE_BLUR_SHADER = "Helios/Post Effect/Separable Gaussian Blur";
    private const string BRIGHTNESS_SHADER = "Helios/Post Effect/Brightness";

    /// <summary>
    /// Quality and size as captured by Init; Tick compares the live settings against these to
    /// decide whether a pipeline reset is needed.
    /// </summary>
    private BloomPostEffectSettings.BlurQuality _blurQuality;
    private BloomPostEffectSettings.BloomSize _bloomSize;
    private Material _bloomBlurMaterial;
    private Material _brightnessMaterial;

    private RenderTextureWrapper _brightnessTexture;
    private RenderTextureWrapper _verticalBloomTexture;
    private RenderTextureWrapper _horizontalBloomTexture;
    /// <summary>
    /// -1 until Init runs; afterwards 3, 5 or 7.
    /// </summary>
    private int _passCount = -1;

    protected BloomPostEffect () : base ()
    { /* empty */
    }

    protected RenderTextureWrapper brightnessTexture
    { get { return _brightnessTexture; } }

    protected RenderTextureWrapper verticalBloomTexture
    { get { return _verticalBloomTexture; } }
    
    protected RenderTextureWrapper horizontalBloomTexture
    { get { return _horizontalBloomTexture; } }

    /// <summary>
    /// Records which alpha-mask keywords were last set, so Tick only touches global shader state
    /// when the wanted state changes; Unknown matches neither branch, so the first Tick always sets
    /// one keyword pair.
    /// </summary>
    enum BloomMask
    {
        Unknown = 0,
        Disabled,
        Enabled
    }
    private BloomMask _bloomMask;

    /// <summary>
    /// One brightness pass plus one horizontal/vertical blur pair per quality step, e.g. Medium
    /// gives 1 + 2 × 2 = 5 passes (indices 0 to 4); an unlisted value falls back to the Low count.
    /// </summary>
    private static int BlurQualityToPassCount (BloomPostEffectSettings.BlurQuality blurQuality)
    {
        switch (blurQuality)
        {
            case BloomPostEffectSettings.BlurQuality.High :
                return 7;
            case BloomPostEffectSettings.BlurQuality.Medium :
                return 5;
            case BloomPostEffectSettings.BlurQuality.Low :
                return 3;
        }
        return 3; // might as well say something logical here
    }

    public override int GetPassCount ()
    { return _passCount; }

    public override void Init (
                                            PostEffectSettings settings, 
                                            Camera postProcessManagerCamera, 
                                            RenderTextureManager renderTextureManager
                                        )
    {
        // The as-cast yields null for any other settings type, and the next line then throws a
        // NullReferenceException.
        BloomPostEffectSettings bloomSettings = settings as BloomPostEffectSettings;

        _blurQuality = bloomSettings.blurQuality;
        _bloomSize = bloomSettings.bloomSize;
        _passCount = BlurQualityToPassCount (_blurQuality);

        int screenWidth;
        int screenHeight;
        PostProcessManager.GetScreenSize (out screenWidth, out screenHeight);
        // The brightness target is always half the screen size, e.g. 1920×1080 gives 960×540;
        // integer division drops the odd pixel of odd sizes.
        screenWidth  /= 2;
        screenHeight /= 2;
        _brightnessTexture = renderTextureManager.RegisterRenderTextureDemand (new PostEffectTextureRequirement (
                                                                screenWidth, 
                                                                screenHeight, 
                                                                0 /* no depth */,
                                                                false, 
                                                                RenderTextureFormat.Default
                                                            )
                                                        );

        // Medium bloom size halves again for the two blur textures, e.g. 960×540 becomes 480×270;
        // every other size keeps them at the brightness texture's size.
        if (BloomPostEffectSettings.BloomSize.Medium == _bloomSize)
        {
            screenWidth  /= 2;
            screenHeight /= 2;
        }

        _horizontalBloomTexture = renderTextureManager.RegisterRenderTextureDemand (new PostEffectTextureRequirement (
                                                                screenWidth, 
                                                                screenHeight, 
                                                                1 /* no depth */,
                                                                false, 
                                                                RenderTextureFormat.Default
                                                            )
                                                        );

        // This is the texture PatchCompose reads, because every pass count ends on a vertical blur
        // that writes here.
        _verticalBloomTexture = renderTextureManager.RegisterRenderTextureDemand (new PostEffectTextureRequirement (
                                                                screenWidth, 
                                                                screenHeight, 
                                                                2 /* need depth */,
                                                                true, 
                                                                RenderTextureFormat.Default
                                                            )
                                                        );

        _bloomBlurMaterial = new Material (Shader.Find (SEPARABLE_BLUR_SHADER));
        _bloomBlurMaterial.name = GetType () + " Bloom Blur Material";
        // HideAndDontSave keeps these runtime materials out of the hierarchy and out of scene
        // saving, so Destroy has to free them explicitly.
        _bloomBlurMaterial.hideFlags = HideFlags.HideAndDontSave;

        _brightnessMaterial = new Material (Shader.Find (BRIGHTNESS_SHADER));
        _brightnessMaterial.name = GetType () + " Brightness Material";
        _brightnessMaterial.hideFlags = HideFlags.HideAndDontSave;

        // Resetting to Unknown makes the next Tick re-apply the alpha-mask keywords after a
        // re-init.
        _bloomMask = BloomMask.Unknown;
    }

    public override void Destroy ()
    {
        // The null checks let Destroy run twice, or before Init, without error.
        if (null != _bloomBlurMaterial)
        {
            Object.DestroyImmediate (_bloomBlurMaterial);
            _bloomBlurMaterial = null;
        }
        if (null != _brightnessMaterial)
        {
            Object.DestroyImmediate (_brightnessMaterial);
            _brightnessMaterial = null;
        }
    }

    public override void Show ()
    {
        base.Show ();
        // Shader keywords set this way are global and reach every shader that uses them; each
        // state enables one keyword of the pair and disables the other.
        Shader.EnableKeyword ("BLOOM_ENABLED");
        Shader.DisableKeyword ("BLOOM_DISABLED");
    }

    public override void Hide ()
    {
        base.Hide ();
        Shader.DisableKeyword ("BLOOM_ENABLED");
        Shader.EnableKeyword ("BLOOM_DISABLED");
        // Hiding forces the mask keywords off and records Disabled, so a later Tick with masking
        // on sees a change and turns them back on.
        _bloomMask = BloomMask.Disabled;
        Shader.DisableKeyword ("BLOOM_ALPHA_MASK_ON");
        Shader.EnableKeyword ("BLOOM_ALPHA_MASK_OFF");
    }

    protected void HorizontalBloomBlur (BloomPostEffectSettings settings, RenderTextureWrapper source, RenderTextureWrapper destination)
    {
        // blurSpread is divided by the source width to turn a texel spread into UV units, e.g.
        // spread 1 on a 960-wide source gives about 0.00104; the destination's width plays no
        // part.
        float offset = settings.blurSpread / source.Width ();
        _bloomBlurMaterial.SetVector ("offsets", new Vector4 (offset, 0f, 0f, 0f));
        RenderTextureManager.Blit (source, destination, _bloomBlurMaterial, 0);
    }

    protected void VerticalBloomBlur (BloomPostEffectSettings settings, RenderTextureWrapper source, RenderTextureWrapper destination)
    {
        float offset = settings.blurSpread / source.Height ();
        _bloomBlurMaterial.SetVector ("offsets", new Vector4 (0f, offset, 0f, 0f));
        RenderTextureManager.Blit (source, destination, _bloomBlurMaterial, 0);
    }

    protected void Brightness (BloomPostEffectSettings settings, RenderTextureWrapper source, RenderTextureWrapper destination)
    {
        // All three uniforms are refreshed on every call, so edits to these settings take effect
        // on the next brightness pass without a reset.
        _brightnessMaterial.SetVector ("_BloomSaturation", settings.saturation);
        _brightnessMaterial.SetFloat ("_BloomBlackThreshold", settings.blackThreshold);
        _brightnessMaterial.SetFloat ("_BloomScale", settings.intensity);
        RenderTextureManager.Blit (source, destination, _brightnessMaterial, 0);
    }

    public override void DoPass (PostEffectSettings settings, RenderTextureWrapper source, RenderTextureWrapper sourceDepth, int passIdx)
    {
        // With High (7 passes) the order is: 0 source to brightness, 1 brightness to horizontal, 2
        // horizontal to vertical, 3 vertical to horizontal, 4 to vertical, 5 to horizontal, 6 to
        // vertical. Lower qualities stop earlier but still end on a vertical pass, and indices
        // above 6 do nothing.
        BloomPostEffectSettings bloomSettings = settings as BloomPostEffectSettings;

        switch (passIdx)
        {
            case 0 :
                // downsample
                Brightness (bloomSettings, source, _brightnessTexture);
                break;

            case 1 :
                // blur brightness
                HorizontalBloomBlur (bloomSettings, _brightnessTexture, _horizontalBloomTexture);
                break;

            case 3 :
            case 5 :
                HorizontalBloomBlur (bloomSettings, _verticalBloomTexture, _horizontalBloomTexture);
                break;

            case 2 :
            case 4 :
            case 6 :
                VerticalBloomBlur (bloomSettings, _horizontalBloomTexture, _verticalBloomTexture);
                break;
        }
    }

    public override PipelineResetStatus Tick (PostEffectSettings settings)
    {
        BloomPostEffectSettings bloomSettings = settings as BloomPostEffectSettings;

        // Masking is switched on only when the effect is also enabled; if either flag is off,
        // control falls to the disabled branch.
        if (true == bloomSettings.masked && true == bloomSettings.enabled)
        {
            if (BloomMask.Enabled != _bloomMask)
            {
                _bloomMask  = BloomMask.Enabled;
                Shader.EnableKeyword ("BLOOM_ALPHA_MASK_ON");
                Shader.DisableKeyword ("BLOOM_ALPHA_MASK_OFF");
            }
        }
        else if (BloomMask.Disabled != _bloomMask)
        {
            _bloomMask = BloomMask.Disabled;
            Shader.DisableKeyword ("BLOOM_ALPHA_MASK_ON");
            Shader.EnableKeyword ("BLOOM_ALPHA_MASK_OFF");
        }

        // Quality sets the pass count and size sets the texture sizes, both fixed in Init, so a
        // change to either needs the pipeline rebuilt; the other settings are read afresh on each
        // pass.
        if (bloomSettings.blurQuality != _blurQuality ||
                bloomSettings.bloomSize != _bloomSize
        ) { return PipelineResetStatus.CfgChangeRequiresPipelineReset; }

        return PipelineResetStatus.CfgChangeDoesNotRequirePipelineReset;
    }

    public override void PatchCompose (PostEffectSettings settings, Material composeMaterial)
    {
        // Binds the final vertical blur result, with its scale and offset, to _BloomTexture and
        // _BloomTexture_ST on the compose material.
        _verticalBloomTexture.ApplyToMaterial (composeMaterial, "_BloomTexture", "_BloomTexture_ST");
    }
}
