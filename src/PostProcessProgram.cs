using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The post-process pipeline of a camera. It makes one effect for each effect type that the
/// configurations use, lets each register the textures its passes need with the render texture
/// manager, then each frame ticks the effects, runs the passes of the visible ones in pass order and
/// composes the result onto the window. An effect whose settings change what it allocated asks for
/// the pipeline to be rebuilt.
/// </summary>
public class PostProcessProgram
{
    public enum DebugOutput
    {
        Nothing,
        Source,
        Depth,
    }

    private Material _composeMaterial;
    private Camera _camera;
    private RenderTextureManager _renderTextureManager = new RenderTextureManager();
    private Dictionary<Type, PostEffect> _effects = new Dictionary<Type, PostEffect>();
    private bool _pipelineBuilt;

    public PostProcessProgram(Shader composeShader, PostProcessConfiguration defaultConfiguration, Camera camera)
    {
        _composeMaterial = new Material(composeShader);
        _composeMaterial.name = GetType() + " Compose Material";
        _composeMaterial.hideFlags = HideFlags.HideAndDontSave;
        _camera = camera;
        Update(defaultConfiguration);
    }

    public Material composeMaterial
    {
        get { return _composeMaterial; }
    }

    public RenderTextureManager renderTextureManager
    {
        get { return _renderTextureManager; }
    }

    /// <summary>
    /// The effect of that type, or null when no configuration has used it.
    /// </summary>
    public PostEffect GetEffect(Type effectType)
    {
        PostEffect effect;
        return _effects.TryGetValue(effectType, out effect) ? effect : null;
    }

    public void PlayEffect(PostProcessConfiguration configuration, Type effectType)
    {
        SetEffectEnabled(configuration, effectType, true);
    }

    public void StopEffect(PostProcessConfiguration configuration, Type effectType)
    {
        SetEffectEnabled(configuration, effectType, false);
    }

    private void SetEffectEnabled(PostProcessConfiguration configuration, Type effectType, bool enabled)
    {
        PostEffectSettings settings = configuration.GetSettings(effectType);
        PostEffect effect = GetEffect(effectType);
        if (settings == null || effect == null)
        {
            return;
        }

        settings.enabled = enabled;
        if (enabled)
        {
            effect.Show();
        }
        else
        {
            effect.Hide();
        }
    }

    public void Update(PostProcessConfiguration configuration)
    {
        foreach (Type effectType in configuration.GetPostEffectTypes())
        {
            if (!_effects.ContainsKey(effectType))
            {
                // A new effect is shown or hidden at once, so its shader keywords start out right.
                PostEffect effect = (PostEffect)Activator.CreateInstance(effectType, true);
                effect.Hide();
                _effects.Add(effectType, effect);
                _pipelineBuilt = false;
            }
        }

        foreach (KeyValuePair<Type, PostEffect> pair in _effects)
        {
            PostEffectSettings settings = configuration.GetSettings(pair.Key);
            bool visible = settings != null && settings.enabled;
            if (visible && !pair.Value.IsVisible)
            {
                pair.Value.Show();
            }
            else if (!visible && pair.Value.IsVisible)
            {
                pair.Value.Hide();
            }

            if (_pipelineBuilt && settings != null && pair.Value.Tick(settings) == PostEffect.PipelineResetStatus.Reset)
            {
                _pipelineBuilt = false;
            }
        }

        if (!_pipelineBuilt)
        {
            BuildPipeline(configuration);
        }
    }

    /// <summary>
    /// Every effect registers its textures again, and the manager packs them anew.
    /// </summary>
    private void BuildPipeline(PostProcessConfiguration configuration)
    {
        _renderTextureManager.DestroyAllRenderTextures();
        foreach (KeyValuePair<Type, PostEffect> pair in _effects)
        {
            PostEffectSettings settings = configuration.GetSettings(pair.Key);
            pair.Value.Destroy();
            if (settings != null)
            {
                pair.Value.Init(settings, _camera, _renderTextureManager);
                pair.Value.Tick(settings);
            }
        }
        _renderTextureManager.CreateAllRenderTextures();
        _pipelineBuilt = true;
    }

    public void Execute(PostProcessConfiguration configuration, RenderTextureWrapper source, RenderTextureWrapper sourceDepth, RenderTextureWrapper window)
    {
        RunPasses(configuration, source, sourceDepth);

        foreach (KeyValuePair<Type, PostEffect> pair in _effects)
        {
            if (pair.Value.IsVisible)
            {
                pair.Value.PatchCompose(configuration.GetSettings(pair.Key), _composeMaterial);
            }
        }
        RenderTextureManager.Blit(source, window, _composeMaterial, 0);
    }

    /// <summary>
    /// Runs the passes, then shows the chosen buffer as it is instead of the composed picture.
    /// </summary>
    public void ExecuteDebug(PostProcessConfiguration configuration, RenderTextureWrapper source, RenderTextureWrapper sourceDepth, RenderTextureWrapper window, DebugOutput output)
    {
        RunPasses(configuration, source, sourceDepth);

        RenderTextureWrapper shown = output == DebugOutput.Depth && sourceDepth != null ? sourceDepth : source;
        RenderTextureManager.Blit(shown, window, _composeMaterial, 1);
    }

    private void RunPasses(PostProcessConfiguration configuration, RenderTextureWrapper source, RenderTextureWrapper sourceDepth)
    {
        int passCount = 0;
        foreach (PostEffect effect in _effects.Values)
        {
            passCount = Mathf.Max(passCount, effect.GetPassCount());
        }

        for (int pass = 0; pass < passCount; ++pass)
        {
            foreach (KeyValuePair<Type, PostEffect> pair in _effects)
            {
                if (pair.Value.IsVisible && pass < pair.Value.GetPassCount())
                {
                    pair.Value.DoPass(configuration.GetSettings(pair.Key), source, sourceDepth, pass);
                }
            }
        }
    }

    public void DestroyResources()
    {
        foreach (PostEffect effect in _effects.Values)
        {
            effect.Destroy();
        }
        _effects.Clear();
        _renderTextureManager.DestroyAllRenderTextures();
        UnityEngine.Object.DestroyImmediate(_composeMaterial);
    }
}
