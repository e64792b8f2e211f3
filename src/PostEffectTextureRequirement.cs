/*
 * Records the size, pass index, final flag and format of a texture that a post effect needs.
 */
using UnityEngine;

public class PostEffectTextureRequirement
{
    internal int SizeX;
    internal int SizeY;
    internal int PassIndex;
    internal bool IsFinal;
    internal RenderTextureFormat EffectTextureFormat;

    public PostEffectTextureRequirement(int width, int height, int passIndex, bool isFinal, RenderTextureFormat format)
    {
        SizeX = width;
        SizeY = height;
        PassIndex = passIndex;
        IsFinal = isFinal;
        EffectTextureFormat = format;
    }

    internal int Tag()
    {
        // The width goes above the low 12 bits, so 1024x768 gives 4194304 + 768 = 4195072; two
        // sizes differ in their tag only while the height stays below 4096.
        return (SizeX << 12) + SizeY;
    }
}
