/*
 * Base class for a post effect, with virtual hooks that do nothing until a subclass overrides
 * them. Show and Hide keep a visibility flag, and Tick reports whether a settings change needs a
 * pipeline reset.
 */
using UnityEngine;

public class PostEffect
{
    /// <summary>
    /// The two long names are aliases with the same values as Reset and DontReset, so they compare
    /// equal to them.
    /// </summary>
    public enum PipelineResetStatus
    {
        Reset,
        DontReset,
        CfgChangeRequiresPipelineReset = Reset,
        CfgChangeDoesNotRequirePipelineReset = DontReset
    }

    /// <summary>
    /// Set only through Show and Hide, and read through IsVisible.
    /// </summary>
    private bool _visible;

    public PostEffect()
    {
    }

    public virtual void Init(
                    PostEffectSettings settings,
                    Camera postProcessManagerCamera,
                    RenderTextureManager renderTextureManager)
    {
    }

    public virtual void Destroy()
    {
    }

    public bool IsVisible
    {
        get
        {
            return _visible;
        }
    }

    public virtual void Show()
    {
        _visible = true;
    }

    public virtual void Hide()
    {
        _visible = false;
    }

    public virtual int GetPassCount()
    {
        return 0;
    }

    public virtual PipelineResetStatus Tick(PostEffectSettings settings)
    {
        return PipelineResetStatus.DontReset;
    }

    public virtual void DoPass(PostEffectSettings settings,
                    RenderTextureWrapper source, RenderTextureWrapper sourceDepth, int passIndex)
    {
    }

    public virtual void PatchCompose(PostEffectSettings settings, Material composeMaterial)
    {
    }
}
