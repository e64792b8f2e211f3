using System;
using Interpolators;
using UnityEngine;

/// <summary>
/// A UI animation on real time, so it runs while the game is paused: after its delay it moves its
/// factor from 0 to 1 over its duration, eased, then raises onFinish and, unless told not to,
/// removes itself.
/// </summary>
public abstract class UIAnimation : MonoBehaviour
{
    public float duration = 1f;
    public float delay;
    public EasingType easingType = EasingType.Linear;
    public bool destroyOnFinish = true;

    public event Action onFinish;

    private float _time;
    private float _lastRealTime;
    private bool _isPlaying;

    public bool isPlaying { get { return _isPlaying; } }

    public float factor { get; private set; }

    public UIAnimation Play()
    {
        _time = 0f;
        _lastRealTime = Time.realtimeSinceStartup;
        factor = 0f;
        _isPlaying = true;
        OnPlay();
        return this;
    }

    public void Stop()
    {
        _isPlaying = false;
    }

    protected virtual void OnPlay()
    {
    }

    protected abstract void OnUpdate(float t);

    private void Update()
    {
        if (!_isPlaying)
        {
            return;
        }

        _time += Time.realtimeSinceStartup - _lastRealTime;
        _lastRealTime = Time.realtimeSinceStartup;
        if (_time < delay)
        {
            return;
        }

        factor = duration > 0f ? Mathf.Clamp01((_time - delay) / duration) : 1f;
        OnUpdate(Easing.Ease(easingType, factor));
        if (factor >= 1f)
        {
            _isPlaying = false;
            if (onFinish != null)
            {
                onFinish();
            }
            if (destroyOnFinish)
            {
                Destroy(this);
            }
        }
    }
}
