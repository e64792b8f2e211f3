/*
 * Registered helpers on the culling mask's layers draw into a reduced-size velocity texture on
 * each pass, using the previous pass's camera matrices. PatchCompose then hands that texture and
 * the blur scale to the compose material. Init must run before any pass, and Tick asks for a
 * rebuild when the buffer size changes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Motion blur: registered objects render their screen velocity into a velocity texture, from this
/// frame's and the last frame's matrices, and the compose step blurs along it.
/// </summary>
public class MotionBlurPostEffect : PostEffect
{
    private const string MOTION_BLUR_SHADER = "Helios/Post Effect/Motion Blur";

    private static List<MotionBlurPostEffectCaptureVelocityHelper> _objects = new List<MotionBlurPostEffectCaptureVelocityHelper>();

    private Camera _camera;
    private Material _motionBlurMaterial;
    private RenderTextureWrapper _velocityTexture;
    private MotionBlurPostEffectSettings.VelocityBufferSize _velocityBufferSize;
    /// <summary>
    /// The view and view-projection matrices of the previous DoPass, handed to each helper before
    /// it draws.
    /// </summary>
    private Matrix4x4 _prevV;
    private Matrix4x4 _prevVP;
    /// <summary>
    /// Set by Init so the first pass compares the camera against itself rather than against unset
    /// matrices.
    /// </summary>
    private bool _firstFrame;

    private MotionBlurPostEffect()
    {
    }

    public static void RegisterObject(MotionBlurPostEffectCaptureVelocityHelper helper)
    {
        if (!_objects.Contains(helper))
        {
            _objects.Add(helper);
        }
    }

    public static void DeregisterObject(MotionBlurPostEffectCaptureVelocityHelper helper)
    {
        _objects.Remove(helper);
    }

    public static int RegisteredObjectCount
    {
        get { return _objects.Count; }
    }

    public override void Init(PostEffectSettings settings, Camera postProcessManagerCamera, RenderTextureManager renderTextureManager)
    {
        MotionBlurPostEffectSettings motionBlurSettings = settings as MotionBlurPostEffectSettings;
        _camera = postProcessManagerCamera;
        _velocityBufferSize = motionBlurSettings.velocityBufferSize;

        int width;
        int height;
        PostProcessManager.GetScreenSize(out width, out height);
        // Half divides each side by 2, and any other size by 4: a 1920x1080 screen gives 960x540
        // or 480x270.
        int divider = _velocityBufferSize == MotionBlurPostEffectSettings.VelocityBufferSize.Half ? 2 : 4;
        _velocityTexture = renderTextureManager.RegisterRenderTextureDemand(new PostEffectTextureRequirement(width / divider, height / divider, 0, true, RenderTextureFormat.ARGB32));

        _motionBlurMaterial = new Material(Shader.Find(MOTION_BLUR_SHADER));
        _motionBlurMaterial.name = GetType() + " Motion Blur Material";
        // Hidden and not saved, so Destroy frees it explicitly with DestroyImmediate.
        _motionBlurMaterial.hideFlags = HideFlags.HideAndDontSave;
        _firstFrame = true;
    }

    public override void Destroy()
    {
        if (null != _motionBlurMaterial)
        {
            Object.DestroyImmediate(_motionBlurMaterial);
            _motionBlurMaterial = null;
        }
    }

    public override void Show()
    {
        base.Show();
        Shader.EnableKeyword("MOTION_BLUR_ENABLED");
        Shader.DisableKeyword("MOTION_BLUR_DISABLED");
    }

    public override void Hide()
    {
        base.Hide();
        Shader.DisableKeyword("MOTION_BLUR_ENABLED");
        Shader.EnableKeyword("MOTION_BLUR_DISABLED");
    }

    public override int GetPassCount()
    {
        return 1;
    }

    /// <summary>
    /// The velocity texture is sized when the pipeline is built, so a new buffer size rebuilds it.
    /// </summary>
    public override PipelineResetStatus Tick(PostEffectSettings settings)
    {
        MotionBlurPostEffectSettings motionBlurSettings = settings as MotionBlurPostEffectSettings;
        return motionBlurSettings.velocityBufferSize != _velocityBufferSize ? PipelineResetStatus.Reset : PipelineResetStatus.DontReset;
    }

    /// <summary>
    /// Renders the velocity of every registered object on the settings' layers: each is drawn with
    /// its capture material into the velocity texture.
    /// </summary>
    public override void DoPass(PostEffectSettings settings, RenderTextureWrapper source, RenderTextureWrapper sourceDepth, int passIndex)
    {
        MotionBlurPostEffectSettings motionBlurSettings = settings as MotionBlurPostEffectSettings;
        Matrix4x4 v = _camera.worldToCameraMatrix;
        // The render-into-texture flag adapts the projection to the graphics API when drawing into
        // a texture.
        Matrix4x4 vp = GL.GetGPUProjectionMatrix(_camera.projectionMatrix, true) * v;
        if (_firstFrame)
        {
            _prevV = v;
            _prevVP = vp;
            _firstFrame = false;
        }

        _velocityTexture.SetAsDestination();
        // Clears colour and depth; pixels that no helper covers keep red and green at 0.5.
        GL.Clear(true, true, new Color(0.5f, 0.5f, 0f, 0f), 1f);
        // Iterates a copy, so registering or deregistering during a helper's callbacks does not
        // break the loop.
        foreach (MotionBlurPostEffectCaptureVelocityHelper helper in _objects.ToArray())
        {
            // A layer bit test: a helper on layer 8 draws only if bit 256 of the culling mask is
            // set.
            if ((motionBlurSettings.cullingMask.value & (1 << helper.gameObject.layer)) != 0)
            {
                // Each helper gets the previous matrices by reference, and PreMotionRender and
                // PostMotionRender bracket its draw.
                helper.PreMotionRender(ref _prevV, ref _prevVP);
                Renderer velocityRenderer = helper.velocityRenderer;
                // Draws only submesh 0 with the shared material, which needs a MeshFilter on the
                // renderer's object.
                RenderTextureManager.DrawMeshNow(null, _velocityTexture, velocityRenderer.GetComponent<MeshFilter>().sharedMesh, velocityRenderer.sharedMaterial, 0, velocityRenderer.transform.localToWorldMatrix);
                helper.PostMotionRender();
            }
        }
        _motionBlurMaterial.SetFloat("_BlurScale", motionBlurSettings.blurScale);
        _motionBlurMaterial.SetPass(0);
        // Stored only after all helpers have drawn, so every object in this pass sees the same
        // previous matrices.
        _prevV = v;
        _prevVP = vp;
    }

    public override void PatchCompose(PostEffectSettings settings, Material composeMaterial)
    {
        MotionBlurPostEffectSettings motionBlurSettings = settings as MotionBlurPostEffectSettings;
        // Binds the velocity texture with its scale-offset, which matters when the texture is one
        // cell of a shared texture.
        _velocityTexture.ApplyToMaterial(composeMaterial, "_MotionBlurTexture", "_MotionBlurTexture_ST");
        composeMaterial.SetFloat("_MotionBlurScale", motionBlurSettings.blurScale);
    }
}
