/*
 * Binds a whole RenderTexture as a shader input or render target, with a scale of 1 and an offset
 * of 0 so shaders sample all of it.
 */
using UnityEngine;

internal class SingleRenderTextureImpl : IRenderTextureImpl {
	
	private RenderTexture _renderTexture;
	private int _width, _height;
	
	public SingleRenderTextureImpl(RenderTexture tex) {
		_renderTexture = tex;
		_width = tex.width;
		_height = tex.height;
	}
	
	/// <summary>
	/// Keeps no texture, so SetAsDestination makes the screen the active target with a width by
	/// height viewport, and the buffer getters have no texture to read.
	/// </summary>
	public SingleRenderTextureImpl(int width, int height) {
		_renderTexture = null;
		_width = width;
		_height = height;
	}
	
	void IRenderTextureImpl.ApplyToMaterial(Material mat, string paramName, string paramNameST) {
		mat.SetTexture(paramName, _renderTexture);
		mat.SetVector(paramNameST, new Vector4(1.0f, 1.0f, 0.0f, 0.0f));
	}
	
	void IRenderTextureImpl.ApplyToGlobal(string paramName, string paramNameST) {
		Shader.SetGlobalTexture(paramName, _renderTexture);
		Shader.SetGlobalVector(paramNameST, new Vector4(1.0f, 1.0f, 0.0f, 0.0f));
	}
	
	void IRenderTextureImpl.SetAsDestination() {
		RenderTexture.active = _renderTexture;
		GL.Viewport(new Rect(0.0f, 0.0f, _width, _height));
	}

	RenderBuffer IRenderTextureImpl.ColorBuffer() {
		return _renderTexture.colorBuffer;
	}
	
	RenderBuffer IRenderTextureImpl.DepthBuffer() {
		return _renderTexture.depthBuffer;
	}

	int IRenderTextureImpl.Width() {
		return _width;
	}
	int IRenderTextureImpl.Height() {
		return _height;
	}
}
