/*
 * Camera component that sends each attached camera's output into offscreen color and optional
 * depth textures, then hands them to a PostProcessProgram in OnPostRender. OnEnable checks for the
 * compose shader and default configuration and selects the default. Once Start has run, Update
 * builds the buffers and the program through Init, rebuilds the buffers when captureDepth changes,
 * updates the program and advances any configuration blend. Disabling or pausing releases
 * everything through Destroy, and the next Update builds it again. The screen size used for the
 * buffers is static, so all instances share it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class PostProcessManager : MonoBehaviour
{
    public PostProcessConfiguration defaultConfiguration;
    public Shader composeShader;
    public bool captureDepth;

    /// <summary>
    /// While set, GetScreenSize returns the clamped size stored by SetScreenSize instead of the
    /// display's rendering size.
    /// </summary>
    private static bool _customScreenSize;
    private PostProcessProgram _postProcessProgram;
    private RenderTexture _screenTexture;
    private RenderTextureWrapper _screenTextureWrapper;
    private bool _canCaptureDepth;
    /// <summary>
    /// The captureDepth value the buffers were built with; Update compares it with the public field
    /// to spot a change.
    /// </summary>
    private bool _captureDepth;
    private RenderTexture _screenDepthTexture;
    private RenderTextureWrapper _screenDepthTextureWrapper;
    /// <summary>
    /// Wraps the main display at its rendering size, and is created in Init.
    /// </summary>
    private RenderTextureWrapper _windowWrapper;

    public PostProcessProgram.DebugOutput debugOutput = PostProcessProgram.DebugOutput.Nothing;
    /// <summary>
    /// Awake adds this object's own camera first, so it sits at index 0, which Init passes to the
    /// program.
    /// </summary>
    List<Camera> _attachedCameras = new List<Camera>();

    /// <summary>
    /// Does nothing until Update has built the program.
    /// </summary>
    public void PlayEffectIfExists(Type effectType)
    {
        if (_postProcessProgram != null)
        {
            _postProcessProgram.PlayEffect(_currentConfiguration, effectType);
        }
    }

    public void StopEffectIfExists(Type effectType)
    {
        if (_postProcessProgram != null)
        {
            _postProcessProgram.StopEffect(_currentConfiguration, effectType);
        }
    }

    /// <summary>
    /// During a blend, from holds the starting configuration, current holds a temporary clone that
    /// is written each frame, and target holds the end.
    /// </summary>
    private PostProcessConfiguration _fromConfiguration;
    private PostProcessConfiguration _currentConfiguration;
    private PostProcessConfiguration _targetConfiguration;
    private float _postProcessBlendTime;
    private float _postProcessMaxBlendTime;

    private bool _hasStarted = false;
    /// <summary>
    /// True while _currentConfiguration is a clone made by Interpolate.
    /// </summary>
    private bool _haveTarget = false;

    public PostProcessConfiguration CurrentConfiguration
    {
        get
        {
            return _currentConfiguration;
        }
        set
        {
            // A running blend ends here, and its temporary clone from Interpolate goes with it.
            if (_haveTarget)
            {
                DestroyObject(_currentConfiguration.gameObject);
                _haveTarget = false;
            }
            _currentConfiguration = value;
        }
    }

    public void ResetConfiguration()
    {
        CurrentConfiguration = defaultConfiguration;
    }

    public void Interpolate(PostProcessConfiguration target, float time)
    {
        // A call made while a blend runs is ignored; the first blend must finish, or
        // CurrentConfiguration must be set, before another can start.
        if (_haveTarget)
        {
            return;
        }
        _fromConfiguration = _currentConfiguration;
        // The blend writes into this clone, so the starting configuration's own components keep
        // their values.
        _currentConfiguration = _currentConfiguration.Clone();
        _targetConfiguration = target;
        _haveTarget = true;
        // A time of zero or less skips the blend step, and the next Update switches straight to
        // the target because 0 >= time.
        _postProcessMaxBlendTime = time;
        _postProcessBlendTime = 0;
    }

    private static int _actualScreenWidth = -1;
    private static int _actualScreenHeight = -1;

    /// <summary>
    /// Returns true only while a custom size is in force.
    /// </summary>
    public static bool GetScreenSize(out int width, out int height)
    {
        if (_customScreenSize)
        {
            width = _actualScreenWidth;
            height = _actualScreenHeight;
        }
        else
        {
            width = Display.main.renderingWidth;
            height = Display.main.renderingHeight;
        }

        return _customScreenSize;
    }

    public static void SetScreenSize(int width, int height)
    {
        _customScreenSize = true;
        // Clamps each side to 16..4096: 8 becomes 16, 5000 becomes 4096 and 1280 stays. Textures
        // that already exist are not resized; the new size applies once the buffers are rebuilt.
        _actualScreenWidth = width >= 16 ? width <= 4096 ? width : 4096 : 16;
        _actualScreenHeight = height >= 16 ? height <= 4096 ? height : 4096 : 16;
    }

    public static void ResetScreenSize()
    {
        _customScreenSize = false;
    }

    static readonly string TEXTURE_NAME = " color buffer";
    static readonly string DEPTH_TEXTURE_NAME = " depth buffer";

    public RenderTexture TargetTexture
    {
        get
        {
            return _screenTexture;
        }
    }

    public RenderTexture TargetDepthTexture
    {
        get
        {
            return _screenDepthTexture;
        }
    }

    public void AttachCameraToPostProcess(Camera cam)
    {
        _attachedCameras.Add(cam);

        // A disabled manager only records the camera; Init targets it later.
        if (enabled)
        {
            SetTargetBuffers(cam);
        }
    }

    public void ReleaseCameraFromPostProcess(Camera cam)
    {
        _attachedCameras.Remove(cam);

        if (enabled)
        {
            // The released camera renders straight to the main display again.
            cam.SetTargetBuffers(Display.main.colorBuffer, Display.main.depthBuffer);
        }
    }

    public Camera[] AttachedCameras
    {
        get
        {
            // Returns a copy, so changing the array does not change the attached list.
            return _attachedCameras == null ? null : _attachedCameras.ToArray();
        }
    }

    protected virtual void OnPostRender()
    {
        if (_postProcessProgram == null)
        {
            return;
        }

        // The debug choice is read each frame, so switching debugOutput takes effect on the next
        // render.
        if (debugOutput != PostProcessProgram.DebugOutput.Nothing)
        {
            _postProcessProgram.ExecuteDebug(_currentConfiguration,
                _screenTextureWrapper, _screenDepthTextureWrapper, _windowWrapper, debugOutput);
        }
        else
        {
            _postProcessProgram.Execute(_currentConfiguration,
                _screenTextureWrapper, _screenDepthTextureWrapper, _windowWrapper);
        }
    }

    protected virtual void Awake()
    {
        // Depth texture support is checked once and decides in SetTargetBuffers whether depth can
        // be captured into a separate texture.
        _canCaptureDepth = SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Depth);
        _attachedCameras.Add(camera);

        _hasStarted = false;
    }

    protected virtual void OnDestroy()
    {
    }

    protected virtual void Start()
    {
        _hasStarted = true;
    }

    protected virtual void OnEnable()
    {
        if (null == composeShader)
        {
            Debug.LogWarning(GetType() + ": no compose shader - disabling");
            enabled = false;
            return;
        }

        if (null == defaultConfiguration)
        {
            Debug.LogWarning(GetType() + ": no default configuration - disabling");
            enabled = false;
            return;
        }

        // Ends any running blend and selects the default configuration.
        ResetConfiguration();
    }

    protected virtual void OnDisable()
    {
        // Clears _postProcessProgram, so the next Update after re-enabling runs Init again.
        Destroy();
    }

    protected virtual void OnApplicationPause(bool pause)
    {
        if (enabled)
        {
            if (pause)
            {
                // Pausing releases the program and buffers and clears _hasStarted; resuming sets
                // it again, and the next Update rebuilds through Init.
                Destroy();
                _hasStarted = false;
            }
            else
            {
                if (!_hasStarted)
                {
                    _hasStarted = true;
                }
            }
        }
    }

    bool SetTargetBuffers(Camera cam)
    {
        int width;
        int height;

        GetScreenSize(out width, out height);

        return SetTargetBuffers(width, height, cam);
    }

    bool SetTargetBuffers(int width, int height, Camera cam)
    {
        _captureDepth = captureDepth;
        // Depth goes into a separate Depth-format texture only when it is both requested and
        // supported; then the color texture is made without a depth buffer, otherwise with a
        // 16-bit one.
        bool useCameraDepthbuffer = _captureDepth && _canCaptureDepth;

        // The textures are made only while null, so every attached camera shares the ones built at
        // the first call's size, and later calls only retarget the camera.
        if (null == _screenTexture)
        {
            RenderTextureManager.CreateRenderTexture(out _screenTexture, GetType() + TEXTURE_NAME,
                    width, height,
                    RenderTextureFormat.ARGB32,
                    useCameraDepthbuffer ? 0 : 16,
                    FilterMode.Bilinear);
            if (null == _screenTexture)
            {
                Debug.LogError(GetType() + ": failed to allocate screen size texture");
                // Returning false leaves this camera still aimed at its earlier buffers.
                return false;
            }
            _screenTextureWrapper = RenderTextureWrapper.WrapSingleRenderTexture(_screenTexture);
        }

        if (useCameraDepthbuffer && null == _screenDepthTexture)
        {
            RenderTextureManager.CreateRenderTexture(out _screenDepthTexture, GetType() + DEPTH_TEXTURE_NAME,
                width, height,
                    RenderTextureFormat.Depth,
                    16,
                    FilterMode.Bilinear);
            if (null == _screenDepthTexture)
            {
                Debug.LogError(GetType() + ": failed to allocate screen size depth texture");
                return false;
            }
            _screenDepthTextureWrapper = RenderTextureWrapper.WrapSingleRenderTexture(_screenDepthTexture);
        }

        // Color always goes to the shared color texture; depth goes to the separate depth texture
        // when it is captured.
        cam.SetTargetBuffers(_screenTexture.colorBuffer,
            useCameraDepthbuffer ? _screenDepthTexture.depthBuffer : _screenTexture.depthBuffer);

        return true;
    }

    void DestroyTargetBuffers()
    {
        // Cameras are pointed back at the display before the textures they target are destroyed;
        // the null check skips cameras that were already destroyed.
        foreach (Camera cam in _attachedCameras)
        {
            if (null != cam)
            {
                cam.SetTargetBuffers(Display.main.colorBuffer, Display.main.depthBuffer);
            }
        }

        if (null != _screenTexture)
        {
            // Clears the active render target, so it is not left pointing at the texture destroyed
            // next.
            if (RenderTexture.active == _screenTexture)
            {
                RenderTexture.active = null;
            }

            DestroyImmediate(_screenTexture);
            _screenTexture = null;
            _screenTextureWrapper = null;
        }

        if (null != _screenDepthTexture)
        {
            DestroyImmediate(_screenDepthTexture);
            _screenDepthTexture = null;
            _screenDepthTextureWrapper = null;
        }
    }

    protected bool Init()
    {
        // The window wrapper always uses the display's real rendering size, while the buffers
        // below use GetScreenSize, which may be a custom size.
        _windowWrapper = RenderTextureWrapper.WrapSingleRenderTexture(Display.main.renderingWidth, Display.main.renderingHeight);

        int width;
        int height;
        GetScreenSize(out width, out height);

        bool isSucceeded = true;
        foreach (Camera cam in _attachedCameras)
        {
            // With &&, cameras after the first failure are not retargeted.
            isSucceeded = isSucceeded && SetTargetBuffers(width, height, cam);
        }

        if (isSucceeded)
        {
            // The program is built with the default configuration and the first attached camera,
            // which is this object's own camera unless it was released.
            _postProcessProgram = new PostProcessProgram(composeShader, defaultConfiguration, _attachedCameras[0]);
            if (_postProcessProgram != null)
            {
                return true;
            }

            Debug.LogError(GetType() + ": failed to create post process program");
        }

        Debug.LogWarning(GetType() + ": disabling");

        // Disabling the component runs OnDisable, which releases any buffers made before the
        // failure.
        enabled = false;
        return false;
    }

    protected void Destroy()
    {
        if (_postProcessProgram != null)
        {
            _postProcessProgram.DestroyResources();
            _postProcessProgram = null;
        }

        DestroyTargetBuffers();

        _windowWrapper = null;
    }

    void Update()
    {
        if (!_hasStarted)
        {
            return;
        }

        // The program is built lazily on the first Update after Start, and again after any
        // Destroy.
        if ((null == _postProcessProgram) && !Init())
        {
            return;
        }

        // Toggling captureDepth rebuilds all buffers with or without the separate depth texture;
        // SetTargetBuffers stores the new value in _captureDepth.
        if (_captureDepth != captureDepth)
        {
            DestroyTargetBuffers();
            foreach (Camera cam in _attachedCameras)
            {
                SetTargetBuffers(cam);
            }
        }

        // The program gets the current configuration before this frame's blend step.
        _postProcessProgram.Update(_currentConfiguration);

        if (_haveTarget)
        {
            if (_postProcessMaxBlendTime > 0)
            {
                _postProcessBlendTime += Time.deltaTime;
                // With a 2 s blend and a 0.5 s frame the factor is 0.25; on the last frame it may
                // pass 1, which Blend2PostProcessConfigurations clamps.
                _currentConfiguration.Blend2PostProcessConfigurations(_fromConfiguration,
                                                                    _targetConfiguration,
                                                                    _postProcessBlendTime / _postProcessMaxBlendTime);
            }

            // Once the elapsed time reaches the blend time, the clone is destroyed and the target
            // itself becomes current.
            if (_postProcessBlendTime >= _postProcessMaxBlendTime)
            {
                DestroyObject(_currentConfiguration.gameObject);
                _currentConfiguration = _targetConfiguration;
                _targetConfiguration = null;
                _haveTarget = false;
            }
        }
    }

    /// <summary>
    /// Protected accessors give subclasses the program and the wrappers that OnPostRender passes to
    /// it.
    /// </summary>
    protected PostProcessProgram postProcessProgram
    {
        get { return _postProcessProgram; }
    }

    protected RenderTextureWrapper TargetTextureWrapper
    {
        get
        {
            return _screenTextureWrapper;
        }
    }

    protected RenderTextureWrapper TargetDepthTextureWrapper
    {
        get
        {
            return _screenDepthTextureWrapper;
        }
    }
}
