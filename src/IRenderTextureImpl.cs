using UnityEngine;

/// <summary>
/// What a render texture wrapper draws through: a whole texture, or one cell of a shared one.
/// </summary>
internal interface IRenderTextureImpl
{
	void ApplyToMaterial(Material mat, string paramName, string paramNameST);
	void ApplyToGlobal(string paramName, string paramNameST);
	void SetAsDestination();
	RenderBuffer ColorBuffer();
	RenderBuffer DepthBuffer();
	int Width();
	int Height();
}
