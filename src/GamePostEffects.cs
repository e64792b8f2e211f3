/*
 * Game-side front end to the post-process manager on the same object. It picks a configuration at
 * startup, plays level-start, aberration and noise animations, and blends the active colour
 * correction toward situational presets. It also counts active blast waves and renders an optional
 * depth texture before this camera draws. Most entry points do nothing while the manager is
 * disabled. The colour-correction setters share cached factors, so repeated values are skipped,
 * and a positive overloaded factor blocks the low-health and boss-cutscene setters.
 */
using UnityEngine;

public class GamePostEffects : MonoBehaviour
{
    /// <summary>
    /// Seconds that must pass after a noise animation starts before PlayNoise will start another.
    /// </summary>
    private const float minDelayBetweenNoise = 3f;

    private PostProcessManager _postProcessManager;

    #region Post Effects

    public UIAnimation levelStartAnimation;
    public UIAnimationPostEffectAberration aberrationAnimation;
    public UIAnimationPostEffectDigitalNoise noiseAnimation;

    public ColorCorrectionPostEffectSettings colorCorrectionNormal;
    public ColorCorrectionPostEffectSettings colorCorrectionLowHealth;
    public ColorCorrectionPostEffectSettings colorCorrectionOverloaded;
    public ColorCorrectionPostEffectSettings colorCorrectionBossCutScene;

    private int _blastsCount;

    #endregion
    #region DepthTexture

    public bool shouldRenderDepth;

    public UnityEngine.Texture DepthTexture
    {
        get { return _depthNormalTex; }
    }

    private RenderTexture _depthNormalTex;
    private Camera _depthNormalCam;
    private Shader _depthShader;

    public LayerMask depthMask;

    #endregion

    private DisplacementCameraController _displacementCameraController;

    private CountdownTimer _noiseDelay = new CountdownTimer();

    /// <summary>
    /// These start at -1, so the first call with any factor from 0 upward is never treated as a
    /// repeat.
    /// </summary>
    private float _cachedBossCutsceneFactor = -1f;
    private float _cachedLowHealthFactor = -1f;
    private float _cachedOverloadedFactor = -1f;

    private void Awake()
    {
        // Uses a configuration already in the scene; otherwise it instantiates the default prefab
        // from Resources and takes that prefab's configuration component.
        PostProcessConfiguration configuration = FindObjectOfType(typeof(PostProcessConfiguration)) as PostProcessConfiguration;
        if (configuration == null)
        {
            Object o = Instantiate(Resources.Load("PostEffects/Configurations/PostEffectDefault")); 
            configuration = (o as GameObject).GetComponent<PostProcessConfiguration>();
        }

        _postProcessManager = GetComponent<PostProcessManager>();

        _postProcessManager.defaultConfiguration = configuration;
        _postProcessManager.enabled = true;

        _displacementCameraController = GetComponent<DisplacementCameraController>();
    }

    private void OnDestroy()
    {
        CleanUpDepthTexture();
        if (_depthNormalCam)
        {
            Destroy(_depthNormalCam.gameObject);
        }
    }

    /// <summary>
    /// Unity calls this before the camera on this object renders, so the depth texture is refreshed
    /// once per frame for that camera.
    /// </summary>
    private void OnPreRender()
    {
        RenderDepth();
    }

    public UIAnimation PlayLevelStart()
    {
        if (_postProcessManager.enabled && levelStartAnimation != null)
            return levelStartAnimation.Play();

        return null;
    }

    public void PlayAberration(float duration)
    {
        if (_postProcessManager.enabled && aberrationAnimation != null)
        {
            aberrationAnimation.duration = duration;
            aberrationAnimation.Play();
        }
    }

    public void PlayNoise(float duration)
    {
        // While the timer runs, calls are dropped rather than queued; calls at 0 s and 2 s play
        // once, and a call at 3.5 s plays again.
        if (_postProcessManager.enabled && noiseAnimation != null && !_noiseDelay.IsRunning())
        {
            noiseAnimation.duration = duration;
            noiseAnimation.Play();

            _noiseDelay.Run(minDelayBetweenNoise);
        }
    }

    public void SetBossCutsceneColorCorrectionFactor(float factor)
    {
        // Skips unchanged factors, and skips any change while the overloaded factor is above zero.
        if (Mathf.Abs(_cachedBossCutsceneFactor - factor) < float.Epsilon || _cachedOverloadedFactor > 0f)
            return;

        _cachedBossCutsceneFactor = factor;
        SetColorCorrectionFactor(colorCorrectionBossCutScene, factor);
    }

    public void SetLowHealthColorCorrectionFactor(float factor)
    {
        if (Mathf.Abs(_cachedLowHealthFactor - factor) < float.Epsilon || _cachedOverloadedFactor > 0f)
            return;

        _cachedLowHealthFactor = factor;

        SetColorCorrectionFactor(colorCorrectionLowHealth, factor);
    }

    public void SetOverloadedColorCorrectionFactor(float factor)
    {
        if (Mathf.Abs(_cachedOverloadedFactor - factor) < float.Epsilon)
            return;

        // This runs before the new overloaded factor is stored. On the first call, with the cache
        // at -1 or 0, low health is therefore reset to 0. Once the overloaded factor is positive,
        // the guard in the low-health setter blocks this reset.
        SetLowHealthColorCorrectionFactor(0f);

        _cachedOverloadedFactor = factor;

        SetColorCorrectionFactor(colorCorrectionOverloaded, factor);
    }

    private void SetColorCorrectionFactor(ColorCorrectionPostEffectSettings alternativeColorCorrection, float factor)
    {
        if (_postProcessManager.enabled)
        {
            // Blends the active configuration's colour-correction settings in place, from the
            // normal preset toward the given one. All three setters write into the same settings,
            // so the latest call decides the result.
            PostEffectSettings currentConfigurationColorCorrection = _postProcessManager.CurrentConfiguration.GetSettings(typeof(ColorCorrectionPostEffect));

            if (currentConfigurationColorCorrection != null && colorCorrectionNormal != null && alternativeColorCorrection != null)
                currentConfigurationColorCorrection.Blend(colorCorrectionNormal, alternativeColorCorrection, factor);
        }
    }

    public void AddBlast()
    {
        _blastsCount++;
    }
    
    public void RemoveBlast()
    {
        // Clamped so that extra removals never push the count below zero.
        _blastsCount = Mathf.Max(_blastsCount - 1, 0);
    }

    public bool HasBlasts()
    {
        // True when at least one blast is counted and either Main does not exist or its quality
        // setting has blast waves enabled.
        return (!Main.Exists || Main.Instance.QualitySetter.BlastWaveEnabled) && _blastsCount > 0;
    }

    private void CleanUpDepthTexture()
    {
        if (_depthNormalTex)
        {
            UnityEngine.RenderTexture.ReleaseTemporary(_depthNormalTex);
            _depthNormalTex = null;
        }
    }

    private void RenderDepth()
    {
        if (!shouldRenderDepth || !enabled || !gameObject.activeInHierarchy)
            return;

        // Allocated once at half this camera's pixel size with a 16-bit depth buffer; 1280x720
        // gives 640x360. It is not reallocated afterwards.
        if (_depthNormalTex == null)
        {
            _depthNormalTex = UnityEngine.RenderTexture.GetTemporary((int)camera.pixelWidth / 2, (int)camera.pixelHeight / 2, 16, RenderTextureFormat.ARGB32);
            _depthNormalTex.wrapMode = TextureWrapMode.Clamp;
        }

        if (!_depthNormalCam)
        {
            // Kept disabled so it renders only through the explicit RenderWithShader call below.
            _depthNormalCam = new GameObject("DepthCamera").AddComponent<UnityEngine.Camera>();
            _depthNormalCam.enabled = false;
        }

        if (_depthShader == null)
            _depthShader = Shader.Find("PostEffect/DepthTexture");


        // Copies the main camera every frame so the depth view matches its position and
        // projection, then overrides the clear to solid white and sets the culling mask and target
        // texture.
        _depthNormalCam.CopyFrom(Scene.MainCamera);
        _depthNormalCam.backgroundColor = new Color(1f, 1f, 1f, 1f);
        _depthNormalCam.clearFlags = CameraClearFlags.SolidColor;
        _depthNormalCam.cullingMask = depthMask.value;
        _depthNormalCam.targetTexture = _depthNormalTex;

        // A null replacement tag makes every visible object render with the depth shader.
        _depthNormalCam.RenderWithShader(_depthShader, null);
    }

    public DisplacementCameraController displacement
    {
        get { return _displacementCameraController; }
        // Assignments are discarded; the controller is only set in Awake.
        private set {}
    }
}
