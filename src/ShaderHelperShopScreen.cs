using UnityEngine;

/// <summary>
/// Marks the logo that the store screen draws with its own shaders.
/// </summary>
public class ShaderHelperShopScreen : MonoBehaviour
{
}
