using UnityEngine;

/// <summary>
/// The art that the game's effects share: the shader that dissolves a broken character part and
/// the noise texture it reads.
/// </summary>
public class Visual
{
    public Shader characterDissolveShader = Shader.Find("Hd/CharacterDissolve");
    public Texture noiseTexture = Resources.Load("Textures/Noise") as Texture;
}
