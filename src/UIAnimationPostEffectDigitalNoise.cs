using UnityEngine;

/// <summary>
/// Turns digital noise on for its duration, moving the noise to a new random place every frame, then
/// turns it off.
/// </summary>
public class UIAnimationPostEffectDigitalNoise : UIAnimation
{
    private PostProcessManager _manager;

    private void Awake()
    {
        destroyOnFinish = false;
    }

    protected override void OnPlay()
    {
        _manager = GetComponent<PostProcessManager>() ?? (PostProcessManager)FindObjectOfType(typeof(PostProcessManager));
        _manager.PlayEffectIfExists(typeof(DigitalNoisePostEffect));
    }

    protected override void OnUpdate(float t)
    {
        DigitalNoisePostEffectSettings settings = _manager.CurrentConfiguration.GetSettings(typeof(DigitalNoisePostEffect)) as DigitalNoisePostEffectSettings;
        if (settings != null)
        {
            settings.randomUVProjection = new Vector4(Random.value, Random.value, settings.randomUVProjection.z, settings.randomUVProjection.w);
        }
        if (t >= 1f)
        {
            _manager.StopEffectIfExists(typeof(DigitalNoisePostEffect));
        }
    }
}
