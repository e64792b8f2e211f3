using UnityEngine;

/// <summary>
/// The shaders of the UI's effects.
/// </summary>
public class NUIEffectsManager
{
    public Shader selfLumShader = Shader.Find("NUI/SelfLum");
}
