using UnityEngine;

/// <summary>
/// Draws its label with a distortion shader whose strength falls from full to none, then gives the
/// label its own material back.
/// </summary>
public class UIAnimationShaderDistortionTextureLabel : UIAnimation
{
    public Shader distortionShader;
    public Texture distortionTexture;
    public float strength = 1f;

    private NUIChangeShader _change;

    public UIAnimationShaderDistortionTextureLabel Setup(float delay, float duration)
    {
        this.delay = delay;
        this.duration = duration;
        return this;
    }

    protected override void OnPlay()
    {
        _change = NUIChangeShader.Apply(GetComponent<UIWidget>(), distortionShader);
        if (_change != null)
        {
            _change.material.SetTexture("_DistortionTex", distortionTexture);
        }
        OnUpdate(0f);
    }

    protected override void OnUpdate(float t)
    {
        if (_change == null)
        {
            return;
        }

        _change.material.SetFloat("_DistortionStrength", strength * (1f - t));
        if (t >= 1f)
        {
            _change.Revert();
            _change = null;
        }
    }
}
