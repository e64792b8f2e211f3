using UnityEngine;

/// <summary>
/// The mission's camera. A shake moves it about its place, along its right and up axes, with an
/// amplitude that dies away over the shake's duration.
/// </summary>
public class GameCamera : MonoBehaviour
{
    private float _amplitude;
    private float _duration;
    private float _frequency;
    private float _damping;
    private float _elapsed;
    private Vector3 _offset;

    public bool IsShaking
    {
        get { return _elapsed < _duration; }
    }

    public void Shake(float amplitude, float duration, float frequency, float damping)
    {
        _amplitude = amplitude;
        _duration = duration;
        _frequency = frequency;
        _damping = damping;
        _elapsed = 0f;
    }

    private void LateUpdate()
    {
        transform.position -= _offset;
        _offset = Vector3.zero;
        if (!IsShaking)
        {
            return;
        }

        _elapsed += Time.deltaTime;
        float fade = Mathf.Pow(1f - Mathf.Clamp01(_elapsed / _duration), _damping);
        float phase = _elapsed * _frequency * 2f * Mathf.PI;
        _offset = (transform.right * Mathf.Sin(phase) + transform.up * Mathf.Cos(phase)) * _amplitude * fade;
        transform.position += _offset;
    }
}
