/*
 * Tests the post-processing pipeline. A PostProcessManager on a camera builds a PostProcessProgram
 * from a configuration prefab, effects push their settings into materials, and configurations
 * blend over time. GamePostEffects drive timed effects and colour ramps, and RenderTextureManager
 * packs texture demands into shared textures. StartManager creates the manager on an inactive
 * camera so composeShader and defaultConfiguration are assigned before enabling, then runs two
 * frames so the program exists. Field reads non-public state through reflection.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PostProcessTests : EngineTest
{
    /// <summary>
    /// Exposes the protected program so tests can inspect its effects and compose material.
    /// </summary>
    class TestManager : PostProcessManager
    {
        public PostProcessProgram Program { get { return postProcessProgram; } }
    }

    /// <summary>
    /// Walks from the runtime type up through every base type, because private fields declared on a
    /// base class are not found through the derived type. It throws ArgumentException with the name
    /// if no type declares the field.
    /// </summary>
    static T Field<T>(object owner, string name)
    {
        for (Type t = owner.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (f != null) return (T)f.GetValue(owner);
        }
        throw new ArgumentException(name);
    }

    static PostProcessConfiguration Configuration()
    {
        // Instantiates a new copy on each call, so tests can change settings without touching the
        // loaded resource.
        return ((GameObject)Object.Instantiate(Resources.Load("PostEffects/Configurations/PostEffectDefault"))).GetComponent<PostProcessConfiguration>();
    }

    static T StartManager<T>(PostProcessConfiguration configuration) where T : PostProcessManager
    {
        var camera = new GameObject("Camera");
        // The camera stays inactive while components are added and fields set, so the manager's
        // enable-time setup already sees the shader and configuration.
        camera.SetActive(false);
        T manager = camera.AddComponent<T>();
        manager.composeShader = Shader.Find("Helios/Post Effect/Compose");
        manager.defaultConfiguration = configuration;
        camera.SetActive(true);
        Player.Run(2);
        return manager;
    }

    [Fact]
    public void ManagerBuildsTheProgramRendersFramesAndBlendsConfigurations()
    {
        PostProcessConfiguration configuration = Configuration();
        TestManager manager = StartManager<TestManager>(configuration);
        PostProcessProgram program = manager.Program;
        Camera camera = manager.GetComponent<Camera>();

        // The camera renders into the manager's target texture, and RenderTexture.active is
        // cleared again after the frames.
        Assert.Equal(camera.targetColorBuffer, manager.TargetTexture.colorBuffer);
        Assert.True(program.GetEffect(typeof(BloomPostEffect)).IsVisible);
        Assert.False(program.GetEffect(typeof(ChromaticAberrationPostEffect)).IsVisible);
        Assert.True(Shader.IsKeywordEnabled("BLOOM_ENABLED") && Shader.IsKeywordEnabled("CHROMATIC_ABERRATION_DISABLED"));
        Assert.True(program.composeMaterial.passCount >= 2);
        Assert.NotNull(program.composeMaterial.GetTexture("_BloomTexture"));
        Assert.Null(RenderTexture.active);

        manager.PlayEffectIfExists(typeof(ChromaticAberrationPostEffect));
        Assert.True(program.GetEffect(typeof(ChromaticAberrationPostEffect)).IsVisible);
        manager.StopEffectIfExists(typeof(ChromaticAberrationPostEffect));
        Assert.False(program.GetEffect(typeof(ChromaticAberrationPostEffect)).IsVisible);

        PostProcessConfiguration target = Configuration();
        target.GetComponent<VignettingPostEffectSettings>().vignetteColor = Color.white;
        // After a 1 s blend to target and a 5 s blend back to the default are both requested,
        // fifteen frames in the current configuration is a temporary blend with vignette red
        // between 0.5 and 0.7. Sixteen frames later the current configuration is target and the
        // blend has been destroyed.
        manager.Interpolate(target, 1f);
        manager.Interpolate(configuration, 5f);
        Player.Run(15);
        PostProcessConfiguration blending = manager.CurrentConfiguration;
        Assert.NotSame(configuration, blending);
        Assert.InRange(blending.GetComponent<VignettingPostEffectSettings>().vignetteColor.r, 0.5f, 0.7f);
        Player.Run(16);
        Assert.Same(target, manager.CurrentConfiguration);
        Assert.True(blending == null);
        // ResetConfiguration returns to the default at once.
        manager.ResetConfiguration();
        Assert.Same(configuration, manager.CurrentConfiguration);

        // The shared configuration supplies a disabled glare settings component, and the blend
        // carries a glare settings component.
        var shared = new GameObject("Shared").AddComponent<PostProcessConfiguration>();
        shared.gameObject.AddComponent<BloomWithLensGlarePostEffectSettings>().enabled = false;
        configuration.SharedConfiguration = shared;
        target.gameObject.AddComponent<BloomWithLensGlarePostEffectSettings>().enabled = false;
        manager.Interpolate(target, 1f);
        Player.Run(2);
        blending = manager.CurrentConfiguration;
        Assert.NotNull(blending.GetComponent<BloomWithLensGlarePostEffectSettings>());
        // After the manager is disabled and enabled again, forty frames end on the default
        // configuration; the temporary blend is destroyed and the default is kept.
        manager.enabled = false;
        manager.enabled = true;
        Player.Run(40);
        Assert.Same(configuration, manager.CurrentConfiguration);
        Assert.True(configuration != null && blending == null);

        // Override sizes are clamped, for example 10 to 16 and 5000 to 4096. GetScreenSize returns
        // true only while an override is set, and otherwise gives the real screen size.
        PostProcessManager.SetScreenSize(10, 5000);
        Assert.True(PostProcessManager.GetScreenSize(out int width, out int height));
        Assert.Equal(16, width);
        Assert.Equal(4096, height);
        PostProcessManager.ResetScreenSize();
        Assert.False(PostProcessManager.GetScreenSize(out width, out height));
        Assert.Equal(Screen.width, width);

        // An attached camera shares the target buffer, and releasing it restores the display
        // buffer.
        Camera other = new GameObject("Other").AddComponent<Camera>();
        manager.AttachCameraToPostProcess(other);
        Assert.Equal(manager.TargetTexture.colorBuffer, other.targetColorBuffer);
        Assert.Equal(2, manager.AttachedCameras.Length);
        manager.ReleaseCameraFromPostProcess(other);
        Assert.Equal(Display.main.colorBuffer, other.targetColorBuffer);

        // Disabling the manager puts its camera back on the display buffer and drops the target
        // texture.
        manager.enabled = false;
        Assert.Equal(Display.main.colorBuffer, camera.targetColorBuffer);
        Assert.Null(manager.TargetTexture);

        SceneViewPostProcessManager sceneView = StartManager<SceneViewPostProcessManager>(configuration);
        Assert.NotNull(sceneView.TargetTexture);
    }

    [Fact]
    public void EffectsSetTheirMaterialsFromTheirSettings()
    {
        PostProcessConfiguration configuration = Configuration();
        // Glare and the optional effects are set up before the manager starts so that the built
        // program includes them.
        var glare = configuration.gameObject.AddComponent<BloomWithLensGlarePostEffectSettings>();
        glare.dirtyTexture = new Texture2D(4, 4);
        glare.dirtyIntensity = 0.7f;
        glare.blurQuality = BloomPostEffectSettings.BlurQuality.High;
        configuration.GetComponent<BlurPostEffectSettings>().enabled = true;
        configuration.GetComponent<BlurPostEffectSettings>().blurSize = BlurPostEffectSettings.BlurSize.Quarter;
        configuration.GetComponent<DigitalNoisePostEffectSettings>().enabled = true;
        configuration.GetComponent<MotionBlurPostEffectSettings>().enabled = true;
        configuration.GetComponent<ChromaticAberrationPostEffectSettings>().enabled = true;
        configuration.GetComponent<ChromaticAberrationPostEffectSettings>().aberration = 0.3f;
        Renderer moving = new GameObject("Moving").AddComponent<MeshRenderer>();
        moving.transform.position = new Vector3(1, 2, 3);
        moving.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh();
        var helper = moving.gameObject.AddComponent<MotionBlurPostEffectCaptureVelocityHelper>();
        // Adding the helper registers the renderer with motion blur, before any manager exists.
        Assert.Equal(1, MotionBlurPostEffect.RegisteredObjectCount);

        TestManager manager = StartManager<TestManager>(configuration);
        PostProcessProgram program = manager.Program;
        Material compose = program.composeMaterial;

        BloomPostEffect bloom = (BloomPostEffect)program.GetEffect(typeof(BloomPostEffect));
        // High blur quality gives bloom five passes, and Low later gives three. Its vertical
        // texture is a quarter of the screen width, and its blur offset is one over the integer
        // quarter height.
        Assert.Equal(5, bloom.GetPassCount());
        Assert.Equal(Screen.width / 4, Field<RenderTextureWrapper>(bloom, "_verticalBloomTexture").TextureRequirement.SizeX);
        Assert.Equal(1.2f, Field<Material>(bloom, "_brightnessMaterial").GetFloat("_BloomScale"));
        Assert.Equal(1f / (Screen.height / 4), Field<Material>(bloom, "_bloomBlurMaterial").GetVector("offsets").y, 5);
        var glareEffect = (BloomWithLensGlarePostEffect)program.GetEffect(typeof(BloomWithLensGlarePostEffect));
        Assert.Equal(7, glareEffect.GetPassCount());
        Assert.Equal(0.7f, Field<Material>(glareEffect, "_bloomBlurDirtyGlareMaterial").GetFloat("_DirtyLensGlareIntensity"));
        var blur = program.GetEffect(typeof(BlurPostEffect));
        Assert.Equal(5, blur.GetPassCount());
        Assert.NotNull(compose.GetTexture("_BlurTexture"));

        Assert.Equal(0.3f, compose.GetFloat("_ChromaticAberration"));
        Assert.Equal("RampNormal", compose.GetTexture("_ColorCorrectionTex").name);
        Assert.Equal("NoiseMask", compose.GetTexture("_MaskTex").name);
        Assert.Equal(new Vector4(0f, 0f, 1f, 1f), compose.GetVector("_NoiseUV2Projection"));
        Assert.Equal(0.5f, compose.GetFloat("_MaskFactor"));
        Assert.True(new Color(0.8f, 0.9f, 1f, 0f) == compose.GetColor("_VignetteColor"));
        Assert.Equal(Mathf.FloorToInt(Screen.width * 0.5f), compose.GetTexture("_DisplacementTex").width);
        Assert.Equal(0.05f, compose.GetFloat("_DisplacementFactor"));
        Assert.NotNull(compose.GetTexture("_MotionBlurTexture"));
        // The velocity material's previous model-view holds the object's (1, 2, 3) position as 1
        // in m03 and -3 in m23, which shows view z negated. Each frame adds one capture pass,
        // while the renderer's own material stays null.
        Material capture = Field<Material>(helper, "_velocityCaptureMaterial");
        Assert.Equal("Helios/Post Effect/Motion Blur (Dummy)", capture.shader.name);
        Assert.Equal(1f, capture.GetMatrix("_PREV_MV").m03);
        Assert.Equal(-3f, capture.GetMatrix("_PREV_MV").m23, 5);
        Camera camera = manager.GetComponent<Camera>();
        Matrix4x4 mvp = camera.projectionMatrix * camera.worldToCameraMatrix * moving.transform.localToWorldMatrix;
        Assert.Equal(mvp.GetColumn(3), capture.GetMatrix("_PREV_MVP").GetColumn(3));
        int drawn = capture.passCount;
        Player.Frame();
        Assert.Equal(drawn + 1, capture.passCount);
        Assert.Null(moving.sharedMaterial);

        // A new RenderTextureScale is picked up on the next frame.
        configuration.GetComponent<BlastWavePostEffectSettings>().RenderTextureScale = 0.25f;
        Player.Frame();
        Assert.Equal(Mathf.FloorToInt(Screen.width * 0.25f), compose.GetTexture("_DisplacementTex").width);
        Texture displacement = compose.GetTexture("_DisplacementTex");
        int temporaries = RenderTexture.temporaryCount;
        // Changing blur quality rebuilds textures: the displacement texture is replaced, but the
        // count of temporary render textures stays the same.
        configuration.GetComponent<BloomPostEffectSettings>().blurQuality = BloomPostEffectSettings.BlurQuality.Low;
        Player.Frame();
        Assert.Equal(3, bloom.GetPassCount());
        Assert.NotSame(displacement, compose.GetTexture("_DisplacementTex"));
        Assert.Equal(temporaries, RenderTexture.temporaryCount);

        // A skinned renderer gets a velocity renderer with its own mesh, and disabling the helper
        // destroys that mesh.
        var skinned = new GameObject("Skinned").AddComponent<SkinnedMeshRenderer>().gameObject.AddComponent<MotionBlurPostEffectCaptureVelocityHelper>();
        Mesh frozen = skinned.velocityRenderer.GetComponent<MeshFilter>().sharedMesh;
        skinned.enabled = false;
        Assert.True(frozen == null);

        // Destroying the helper unregisters it on the next frame, bringing the count back to zero.
        Object.Destroy(helper);
        Player.Frame();
        Assert.Equal(0, MotionBlurPostEffect.RegisteredObjectCount);
    }

    [Fact]
    public void GamePostEffectsAnimateEffectsAndBlendColourCorrection()
    {
        Main main = StartGame();
        var go = (GameObject)Object.Instantiate(Resources.Load("TestData/PostCamera"));
        go.SetActive(true);
        Player.Run(2);
        var effects = go.GetComponent<GamePostEffects>();
        var manager = go.GetComponent<PostProcessManager>();
        Assert.True(manager.enabled);
        Assert.Equal("PostEffectDefault(Clone)", manager.defaultConfiguration.name);

        Assert.NotNull(effects.PlayLevelStart());
        // The aberration plays for a limited time: after eight frames it is enabled with a
        // strength between 1.5 and 2, and ten frames later it is disabled.
        effects.PlayAberration(0.5f);
        Player.Run(8);
        var aberration = manager.CurrentConfiguration.GetComponent<ChromaticAberrationPostEffectSettings>();
        Assert.True(aberration.enabled);
        Assert.InRange(aberration.aberration, 1.5f, 2f);
        Player.Run(10);
        Assert.False(aberration.enabled);

        var noise = manager.CurrentConfiguration.GetComponent<DigitalNoisePostEffectSettings>();
        effects.PlayNoise(0.2f);
        Player.Run(2);
        Assert.True(noise.enabled);
        Player.Run(10);
        Assert.False(noise.enabled);
        // A second noise request made right after the first one ended leaves noise disabled.
        effects.PlayNoise(0.2f);
        Player.Run(2);
        Assert.False(noise.enabled);

        var grading = manager.CurrentConfiguration.GetComponent<ColorCorrectionPostEffectSettings>();
        // Each factor call can switch the ramp, and the overloaded ramp stays through the later
        // low-health and boss changes.
        effects.SetBossCutsceneColorCorrectionFactor(1f);
        Assert.Equal("RampBoss", grading.colorCorrectionRamp.name);
        effects.SetLowHealthColorCorrectionFactor(0.8f);
        Assert.Equal("RampLowHealth", grading.colorCorrectionRamp.name);
        effects.SetOverloadedColorCorrectionFactor(1f);
        Assert.Equal("RampOverloaded", grading.colorCorrectionRamp.name);
        effects.SetLowHealthColorCorrectionFactor(1f);
        effects.SetBossCutsceneColorCorrectionFactor(0f);
        Assert.Equal("RampOverloaded", grading.colorCorrectionRamp.name);

        Assert.False(effects.HasBlasts());
        // Blasts are counted, and HasBlasts is false while blast waves are off in quality
        // settings. After two adds and three removes it stays false once blast waves are turned
        // back on.
        effects.AddBlast();
        effects.AddBlast();
        effects.RemoveBlast();
        Assert.True(effects.HasBlasts());
        main.QualitySetter.BlastWaveEnabled = false;
        Assert.False(effects.HasBlasts());
        effects.RemoveBlast();
        effects.RemoveBlast();
        main.QualitySetter.BlastWaveEnabled = true;
        Assert.False(effects.HasBlasts());
        Assert.NotNull(effects.displacement);
    }

    [Fact]
    public void RenderTextureManagerPacksDemandsIntoSharedCellsAndReusesThem()
    {
        var manager = new RenderTextureManager();
        // Four demands share two packed textures: a and c get the same texture and scale-offset
        // vector, while b gets a different texture.
        RenderTextureWrapper a = manager.RegisterRenderTextureDemand(new PostEffectTextureRequirement(64, 64, 0, false, RenderTextureFormat.Default));
        RenderTextureWrapper b = manager.RegisterRenderTextureDemand(new PostEffectTextureRequirement(64, 64, 1, false, RenderTextureFormat.Default));
        RenderTextureWrapper c = manager.RegisterRenderTextureDemand(new PostEffectTextureRequirement(64, 64, 2, false, RenderTextureFormat.Default));
        RenderTextureWrapper d = manager.RegisterRenderTextureDemand(new PostEffectTextureRequirement(32, 16, 2, true, RenderTextureFormat.Default));
        manager.CreateAllRenderTextures();

        Assert.Equal(2, manager._uberTextures.Count);
        var material = new Material(Shader.Find("Test"));
        a.ApplyToMaterial(material, "_A", "_A_ST");
        c.ApplyToMaterial(material, "_C", "_C_ST");
        Assert.Same(material.GetTexture("_A"), material.GetTexture("_C"));
        Assert.Equal(material.GetVector("_A_ST"), material.GetVector("_C_ST"));
        b.ApplyToMaterial(material, "_B", "_B_ST");
        Assert.NotSame(material.GetTexture("_A"), material.GetTexture("_B"));
        // The wrapper reports the 32 by 16 size it was asked for, and SetAsDestination sets a
        // 32-wide viewport.
        Assert.Equal(32, d.Width());
        Assert.Equal(16, d.Height());
        d.SetAsDestination();
        Assert.Equal(32f, GL.viewport.width, 0);

        int drawn = GL.primitiveCount;
        RenderTextureWrapper screen = RenderTextureWrapper.WrapSingleRenderTexture(Screen.width, Screen.height);
        // Drawing into the screen wrapper draws one primitive and then clears RenderTexture.active
        // and restores the full-screen viewport.
        RenderTextureManager.DrawMeshNow(a, screen, new Mesh(), material, 0, Matrix4x4.TRS(Vector3.one, Quaternion.identity, Vector3.one));
        Assert.Equal(drawn + 1, GL.primitiveCount);
        Assert.Null(RenderTexture.active);
        Assert.Equal(new Rect(0, 0, Screen.width, Screen.height), GL.viewport);

        // Destroying everything empties the packed texture list.
        manager.DestroyAllRenderTextures();
        Assert.Empty(manager._uberTextures);
    }
}
