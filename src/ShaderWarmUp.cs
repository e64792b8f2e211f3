using UnityEngine;

/// <summary>
/// Shaders are warmed up once per boot, so the first frames do not stall compiling them.
/// </summary>
public static class ShaderWarmUp
{
    public static void Reset()
    {
        Shader.WarmupAllShaders();
    }
}
