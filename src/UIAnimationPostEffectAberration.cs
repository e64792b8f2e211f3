/*
 * When played, finds a PostProcessManager on its object or else anywhere in the scene and starts
 * chromatic aberration there. It then sets the strength along a sine arch over the eased factor
 * and stops the effect at the end.
 */
using UnityEngine;

/// <summary>
/// Turns chromatic aberration on for its duration, swelling to maxAberration halfway and back, then
/// turns it off.
/// </summary>
public class UIAnimationPostEffectAberration : UIAnimation
{
    public float maxAberration = 1f;

    private PostProcessManager _manager;

    private void Awake()
    {
        // Keeps the component on its object after it finishes, so it can be played again.
        destroyOnFinish = false;
    }

    protected override void OnPlay()
    {
        _manager = GetComponent<PostProcessManager>() ?? (PostProcessManager)FindObjectOfType(typeof(PostProcessManager));
        _manager.PlayEffectIfExists(typeof(ChromaticAberrationPostEffect));
    }

    protected override void OnUpdate(float t)
    {
        ChromaticAberrationPostEffectSettings settings = _manager.CurrentConfiguration.GetSettings(typeof(ChromaticAberrationPostEffect)) as ChromaticAberrationPostEffectSettings;
        if (settings != null)
        {
            // sin(t·π) is 0 at t 0 and 1 and peaks at 1 when t is 0.5, so maxAberration 2 gives
            // strength 2 halfway.
            settings.aberration = maxAberration * Mathf.Sin(t * Mathf.PI);
        }
        if (t >= 1f)
        {
            _manager.StopEffectIfExists(typeof(ChromaticAberrationPostEffect));
        }
    }
}
