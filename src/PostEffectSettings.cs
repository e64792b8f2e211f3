/*
 * Abstract base for per-effect settings that sit on a GameObject beside a
 * PostProcessConfiguration. Creating or destroying one marks that configuration as changed, so it
 * rebuilds its map of effect types on its next lookup.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(PostProcessConfiguration))]
[ExecuteInEditMode]
public abstract class PostEffectSettings : MonoBehaviour
{
    public abstract Type GetPostEffectType();

    protected PostEffectSettings()
    {
    }

    private void Awake()
    {
        PostProcessConfiguration cfg = GetComponent<PostProcessConfiguration>();
        cfg.AddSettings(this);
    }

    private void OnDestroy()
    {
        PostProcessConfiguration cfg = GetComponent<PostProcessConfiguration>();
        cfg.RemoveSettings(this);
    }

    private void OnEnable()
    {
    }

    public virtual void Clone(PostEffectSettings other)
    {
        other.enabled = enabled;
    }

    public virtual void Blend(PostEffectSettings fromSett, PostEffectSettings toSett, float lerpTime)
    {
        // The blended component is enabled if either end is enabled, so an effect that fades in or
        // out stays active for the whole blend.
        this.enabled = fromSett.enabled || toSett.enabled;
    }
}
