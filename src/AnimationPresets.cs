/*
 * Fills a distortion label animation with the text distortion shader, a texture from Resources and
 * a strength of 0.6, and returns the same animation so calls can be chained.
 */
using UnityEngine;

/// <summary>
/// Ready-made settings for the UI's animations.
/// </summary>
public static class AnimationPresets
{
    public static UIAnimationShaderDistortionTextureLabel SetupPresetForText(UIAnimationShaderDistortionTextureLabel animation)
    {
        animation.distortionShader = Shader.Find("NUI/Text Distortion");
        // The as cast leaves the texture null when the asset is missing or is not a Texture.
        animation.distortionTexture = Resources.Load("NUI/Textures/TextDistortion") as Texture;
        animation.strength = 0.6f;
        return animation;
    }
}
