/*
 * Wraps a texture implementation that is either a whole RenderTexture or one cell of a shared
 * texture, and remembers the requirement that asked for it. The wrapper is built first and only
 * becomes usable after Init supplies the implementation; every drawing call is forwarded to it.
 */
using UnityEngine;

/// <summary>
/// This class is a simple wrapper to a real RenderTexture, with additional bookkeeping info so that PostProcessManager can optimize the number of RenderTextures needed and recycle them on need.
/// </summary>
public class RenderTextureWrapper {
	
	private PostEffectTextureRequirement _req = null;
	private IRenderTextureImpl _impl;
	
	internal RenderTextureWrapper(PostEffectTextureRequirement req) {
		_req = req;
	}	

	internal static RenderTextureWrapper WrapSingleRenderTexture(int width, int height) {
		// A null requirement marks wrappers made outside the demand registration, so
		// TextureRequirement returns null for them.
		RenderTextureWrapper wrapper = new RenderTextureWrapper(null);
		
		IRenderTextureImpl tex = new SingleRenderTextureImpl(width, height);
		wrapper.Init(ref tex);
		return wrapper;
	}

	internal static RenderTextureWrapper WrapSingleRenderTexture(RenderTexture rt) {
		RenderTextureWrapper wrapper = new RenderTextureWrapper(null);
		
		IRenderTextureImpl tex = new SingleRenderTextureImpl(rt);
		wrapper.Init(ref tex);
		return wrapper;
	}
	
	internal PostEffectTextureRequirement TextureRequirement {
		get {
			return _req;
		}
	}

	/// <summary>
	/// Must run before any forwarding method below, which otherwise dereference a null
	/// implementation.
	/// </summary>
	internal void Init(ref IRenderTextureImpl impl) {
		_impl = impl;
	}
		
	public void ApplyToMaterial(Material mat, string paramName, string paramNameST) {
		_impl.ApplyToMaterial(mat, paramName, paramNameST);
	}
	
	public void ApplyToGlobal(string paramName, string paramNameST) {
		_impl.ApplyToGlobal(paramName, paramNameST);
	}
	
	public void SetAsDestination() {
		_impl.SetAsDestination();
	}

	public RenderBuffer ColorBuffer() {
		return _impl.ColorBuffer();
	}
	
	public RenderBuffer DepthBuffer() {
		return _impl.DepthBuffer();
	}

	public int Width() {
		return _impl.Width();
	}

	public int Height() {
		return _impl.Height();
	}
}
