using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A class used by post processing pipeline, to manage all RenderTextures needed throughout the pipeline.
/// </summary>
public class RenderTextureManager {
	
	private int _maxPassIndex;
	internal List<UberRenderTexture> _uberTextures = new List<UberRenderTexture>();
	
	private Dictionary<int, List<PassDemandStruct>> _tagToReqMap = new Dictionary<int, List<PassDemandStruct>>();

	// Used to calculate how many RenderTextures are needed throughout the post processing, and how to share them at each pass.
	/// <summary>
	/// A struct that keeps tracks of how a single RenderTexture are used through out the rendering process.
	/// </summary>
	private class TexDemandStruct {
		public bool occupied;
		public bool final;
		public int id;
		public int uberCellIndex;

		public List<RenderTextureWrapper> wrappers = new List<RenderTextureWrapper>();
	}

	/// <summary>
	/// A struct that keeps track of how many RenderTextures are needed in a single pass, and recycled by next pass.
	/// </summary>
	private class PassTextureUsageListStruct {
		public List<TexDemandStruct> Free = new List<TexDemandStruct>();
		public List<TexDemandStruct> Occupied = new List<TexDemandStruct>();
	}
	
	internal RenderTextureManager() {
	}
	
	
	/// <summary>
	/// Simply a predicate for search TexDemandStruct.
	/// </summary>
	/// <param name="val">
	/// The TexDemandStruct to check against predicate condition.
	/// </param>
	private static bool FalseFinder(TexDemandStruct val) {
		return !val.final;
	}
	
	/// <summary>
	/// Another simple predicate for searching non-final TexDemandStructs.
	/// </summary>
	/// <param name="val">
	/// The TexDemandStruct to check against predicate condition.
	/// </param>
	private static bool NonFinal(TexDemandStruct val) {
		return !val.final;
	}
	
	/// <summary>
	/// Given a rendering tag, return how many RenderTexture will be needed, grouped by passes.
	/// </summary>
	/// <param name="tag">
	/// The rendering tag, each PostEffect utilizes a unique tag so its RenderTextureDemands are grouped accordingly internally.
	/// </param>
	private List<PassTextureUsageListStruct> CreateRenderTextureForTag(int tag) {
		// Calculate how many RenderTextures needed by each pass.
		List<PassTextureUsageListStruct> renderTextureUsage = new List<PassTextureUsageListStruct>();
		renderTextureUsage.Add(new PassTextureUsageListStruct());
		renderTextureUsage.Add(new PassTextureUsageListStruct());
		
		List<PassDemandStruct> reqList = _tagToReqMap[tag];
		
		// Passes alternate between two slot pools, index 0 for even passes and index 1 for odd
		// ones, so a texture written in one pass is never handed out again in the very next pass,
		// which may still read it.
		PassTextureUsageListStruct passPool = renderTextureUsage[0];
		
		for (int passIdx = 0; passIdx <= _maxPassIndex; ++passIdx)
		{
			foreach (PassDemandStruct rendStruct in reqList) {
				if (passIdx == rendStruct.PassIndex) {
					TexDemandStruct newTex;
					// A new slot is made only when no non-final slot is free; final slots are
					// never reused, so each final demand keeps a texture of its own.
					if (passPool.Free.Count == 0 || !passPool.Free.Exists(FalseFinder)) {
						// create new tex req
						newTex = new TexDemandStruct {
							id = passPool.Free.Count + passPool.Occupied.Count
						};
					} else {
						// Find one from the free list.
						newTex = passPool.Free[passPool.Free.FindIndex(FalseFinder)];
						passPool.Free.RemoveAt(passPool.Free.FindIndex(FalseFinder));
					}
	
					newTex.final = rendStruct.Req.IsFinal;
					
					// Every demand sharing this slot is listed so all of them get the same cell of
					// the shared texture later.
					newTex.wrappers.Add(rendStruct.Wrapper);
										
					passPool.Occupied.Add(newTex);
				}
			}
			
			// Switch to the pool for the next pass, and recycle its non-final slots, last occupied
			// two passes ago, into its free list.
			passPool = renderTextureUsage[(passIdx + 1) % 2];
			passPool.Free.AddRange(passPool.Occupied.FindAll(NonFinal));
			passPool.Occupied.RemoveAll(NonFinal);
		}
		
		return renderTextureUsage;
	}
	
	/// <summary>
	/// This is called prior to any rendering in OnPosteRender, using the RenderTextureDemands, it now creates all the needed RenderTextures.
	/// </summary>
	internal void CreateAllRenderTextures() {
		Dictionary<int, List<PassTextureUsageListStruct>> tagToPassUsageMap = new Dictionary<int, List<PassTextureUsageListStruct>>();
		
		foreach (int tag in _tagToReqMap.Keys) {
			tagToPassUsageMap.Add(tag, CreateRenderTextureForTag(tag));
		}

		// Now process the texture creation needed for each tag.
		for (int passIdx = 0; passIdx < 2; passIdx++) {
			List<TexDemandStruct> globalTexDemand = new List<TexDemandStruct>();
			
			foreach (KeyValuePair<int, List<PassTextureUsageListStruct>> p in tagToPassUsageMap) {
				globalTexDemand.AddRange(p.Value[passIdx].Free);
				globalTexDemand.AddRange(p.Value[passIdx].Occupied);
			}

			// now that we have the global texture demand for the pass, pack them into a single big texture
			Rect[] rectArray = new Rect[globalTexDemand.Count];
			int i = 0;
			foreach (TexDemandStruct s in globalTexDemand) {
				// The cell size is taken from the first demand only; demands sharing a slot are
				// assumed to need the same size.
				PostEffectTextureRequirement req = s.wrappers[0].TextureRequirement;
				rectArray[i].Set(0.0f, 0.0f, req.SizeX, req.SizeY);
				s.uberCellIndex = i;
				i++;
			}
			
			int width, height;
			RectPacker.Fit(rectArray, out width, out height);
			// An empty pool packs to 0x0 and no texture is made for it, leaving those wrappers
			// uninitialised.
			if (width > 0 && height > 0) {
				UberRenderTexture uberTex = new UberRenderTexture(width, height, rectArray);
				_uberTextures.Add(uberTex);

				// assign the cell to the corresponding request wrapper
				foreach (TexDemandStruct rendStruct in globalTexDemand) {
					foreach (RenderTextureWrapper wrapper in rendStruct.wrappers) {
						// Every wrapper of a slot points at the same cell object, because
						// GetUberCell caches one per index.
						IRenderTextureImpl uberCell = uberTex.GetUberCell(rendStruct.uberCellIndex);
						wrapper.Init(ref uberCell);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// This is invoked after all rendering is done in OnPostRender, discarding all RenderTextures allocated.
	/// </summary>
	internal void DestroyAllRenderTextures() {
		foreach (UberRenderTexture tex in _uberTextures) {
			tex.Release();
		}

		_uberTextures.Clear();
		// Demands must be registered again before the next CreateAllRenderTextures, since the map
		// and max pass index are reset here.
		_tagToReqMap.Clear();

		_maxPassIndex = 0;
	}
	
	
	/// <summary>
	/// Draws a mesh using an custom transform matrix. This does not perform viewport culling so it always draws the mesh. This function is mostly used by PostProcessManager to draw full screen quads with PostEffect's shaders.
	/// </summary>
	/// <param name='src'>
	/// Src.
	/// </param>
	/// <param name='dst'>
	/// Dst.
	/// </param>
	/// <param name='mesh'>
	/// Mesh.
	/// </param>
	/// <param name='material'>
	/// Material.
	/// </param>
	/// <param name='materialPassIndex'>
	/// Material pass index.
	/// </param>
	/// <param name='transformMatrix'>
	/// Transform matrix.
	/// </param>
	public static void DrawMeshNow(RenderTextureWrapper src, RenderTextureWrapper dst, Mesh mesh, Material material, int materialPassIndex, Matrix4x4 transformMatrix) {
		// set dest
		dst.SetAsDestination();

		if (src != null) {
			src.ApplyToMaterial(material, "_MainTex", "_MainTex_ST");
		}
        material.SetPass(materialPassIndex);

        Graphics.DrawMeshNow(mesh, transformMatrix);
    }

	/// <summary>
	/// Using glbegin call to draw a single full screen quad.
	/// </summary>
	public static void DrawScreenQuad() {
		// The ortho projection maps the quad's 0..1 corners onto the whole current viewport, which
		// may be just one cell.
		GL.PushMatrix();
		GL.LoadOrtho();
		GL.LoadIdentity();
        GL.Begin(GL.TRIANGLE_STRIP);
        GL.TexCoord2(0.0f, 0.0f); GL.Vertex3(0.0f, 0.0f, 0.0f); 
        GL.TexCoord2(1.0f, 0.0f); GL.Vertex3(1.0f, 0.0f, 0.0f); 
        GL.TexCoord2(0.0f, 1.0f); GL.Vertex3(0.0f, 1.0f, 0.0f);
        GL.TexCoord2(1.0f, 1.0f); GL.Vertex3(1.0f, 1.0f, 0.0f); 
        GL.End();

        GL.PopMatrix();
	}

	/// <summary>
	/// Blit src into the dest using the given material and pass; a null dest renders to the screen.
	/// </summary>
	/// <param name='src'>
	/// Source.
	/// </param>
	/// <param name='material'>
	/// Material.
	/// </param>
	/// <param name='materialPassIndex'>
	/// Material pass index.
	/// </param>
	public static void Blit(RenderTextureWrapper src, RenderTextureWrapper dst, Material material, int materialPassIndex) {
		if (dst != null) {
			dst.SetAsDestination();
		} else {
			// Setting no active target makes the draw go to the screen.
			RenderTexture.active = null;
		}


		src.ApplyToMaterial(material, "_MainTex", "_MainTex_ST");

		material.SetPass(materialPassIndex);

		DrawScreenQuad();
	
	}

	// Used to bookkeep where RenderTextures are referenced, then in Create calls it can use this in a batch form.
	/// <summary>
	/// A struct that associates a RenderTexture to a pass index.
	/// </summary>
	private class PassDemandStruct {
		public int PassIndex;
		public PostEffectTextureRequirement Req;
		public RenderTextureWrapper Wrapper;
	}

	/// <summary>
	/// Demands are grouped by the requirement's tag; each returned wrapper has no backing texture
	/// until CreateAllRenderTextures runs.
	/// </summary>
	public RenderTextureWrapper RegisterRenderTextureDemand(PostEffectTextureRequirement req) {
		int tag = req.Tag();
		
		if (!_tagToReqMap.ContainsKey(tag)) {
			_tagToReqMap.Add(tag, new List<PassDemandStruct>());
		}
		RenderTextureWrapper wrapper = new RenderTextureWrapper(req);
		PassDemandStruct rendStruct = new PassDemandStruct {
			PassIndex = req.PassIndex,
			Req = req,
			Wrapper = wrapper
		};

		_tagToReqMap[tag].Add(rendStruct);
		
		if (_maxPassIndex < req.PassIndex) {
			_maxPassIndex = req.PassIndex;
		}
		
		return wrapper;
	}

	/// <summary>
	/// HideAndDontSave keeps the texture out of the scene and its saving; Clamp stops samples at
	/// cell edges from wrapping round the texture.
	/// </summary>
	public static void CreateRenderTexture(out RenderTexture renderTexture, string name, int width, int height, RenderTextureFormat format, int depthBits, FilterMode filterMode) {
		renderTexture = new RenderTexture(width, height, depthBits, format);
		
        renderTexture.name = name;
        renderTexture.hideFlags = HideFlags.HideAndDontSave;
        renderTexture.filterMode = filterMode;
        renderTexture.wrapMode = TextureWrapMode.Clamp;
        renderTexture.Create();
	}
}
