/*
 * Holds one shared RenderTexture and the normalized cell rectangles RectPacker produced for it,
 * and lets each cell act as its own texture. The constructor creates one cell object per rectangle
 * and then the texture; GetUberCell hands cells out, recreating any cleared by ReleaseCells. Each
 * cell turns its rectangle into a shader scale and offset when bound as input, and into a pixel
 * viewport when bound as a render target.
 */
using System;
using UnityEngine;

internal class UberRenderTexture
{
	/// <summary>
	/// Name given to the created texture.
	/// </summary>
	static readonly string TEXTURE_NAME = "_UberRenderTexture";

	public RenderTexture renderTexture;

	Rect[] _rectArray;

	UberCellRenderTextureImpl[] _allocatedCells;


	public Rect GetCellRect(int cellIndex)
	{
		return _rectArray[cellIndex];
	}

	/// <summary>
	/// Creates a cell on demand when ReleaseCells has cleared it.
	/// </summary>
	public UberCellRenderTextureImpl GetUberCell(int index)
	{
		var cell = _allocatedCells[index];
		if (cell == null)
		{
			cell = new UberCellRenderTextureImpl(this, index);
			_allocatedCells[index] = cell;
		}

		return cell;
	}

	public void ReleaseCells()
	{
		for (int i = 0; i < _allocatedCells.Length; i++)
		{
			_allocatedCells[i] = null;
		}
	}

	/// <summary>
	/// True when no cell objects exist, including before Init has run.
	/// </summary>
	public bool Empty()
	{
		if (_allocatedCells == null)
			return true;

		foreach (var cell in _allocatedCells)
		{
			if (cell != null)
				return false;
		}
		return true;
	}

	public UberRenderTexture(int sizeX, int sizeY, Rect[] rectArray)
	{
		_rectArray = rectArray;

		Init(sizeX, sizeY);
	}

	public void Release()
	{
		DestroyResources ();
	}

	private void Init(int sizeX, int sizeY)
	{
		_allocatedCells = new UberCellRenderTextureImpl[_rectArray.Length];
		for (int i = 0; i < _rectArray.Length; i++)
		{
			_allocatedCells[i] = new UberCellRenderTextureImpl(this, i);
		}

		// The implicit bool check of a Unity object is false when the reference is null or the
		// texture has been destroyed.
		if (!renderTexture)
		{
			// Colour only, no depth buffer, bilinear filtering.
			RenderTextureManager.CreateRenderTexture(out renderTexture, TEXTURE_NAME, sizeX, sizeY, RenderTextureFormat.ARGB32, 0, FilterMode.Bilinear);
		}
	}

	private void DestroyResources()
	{
		if (null != renderTexture)
		{
			// Clears the active target first, so later drawing does not aim at a destroyed
			// texture.
			if (RenderTexture.active == renderTexture)
				RenderTexture.active = null;

			UnityEngine.Object.DestroyImmediate(renderTexture);
			renderTexture = null;
		}
	}
}

internal class UberCellRenderTextureImpl : IRenderTextureImpl {
	
	private int _idx;
	private UberRenderTexture _owner;
	
	public UberCellRenderTextureImpl(UberRenderTexture texOwner, int cellIdx) {
		_owner = texOwner;
		_idx = cellIdx;
	}

	public UberRenderTexture Owner
	{
		get { return _owner; }
	}
	
	void IRenderTextureImpl.ApplyToMaterial(Material mat, string paramName, string paramNameST) {
		mat.SetTexture(paramName, _owner.renderTexture);
		
		Rect rect = _owner.GetCellRect(_idx);
		// The scale and offset map a shader's 0 to 1 UVs onto this cell; a cell (0, 4/7, 1, 3/7)
		// scales v by 3/7 and offsets it by 4/7.
		mat.SetVector(paramNameST, new Vector4(rect.width, rect.height, rect.xMin, rect.yMin));
	}
	
	void IRenderTextureImpl.ApplyToGlobal(string paramName, string paramNameST) {
		Shader.SetGlobalTexture(paramName, _owner.renderTexture);

		Rect rect = _owner.GetCellRect(_idx);
		Shader.SetGlobalVector(paramNameST, new Vector4(rect.width, rect.height, rect.xMin, rect.yMin));
	}
	
	void IRenderTextureImpl.SetAsDestination() {
		RenderTexture.active = _owner.renderTexture;
		Rect rect = _owner.GetCellRect(_idx);
		// Scales the normalized rectangle to pixels; xMin is set before xMax because setting xMin
		// keeps xMax. On a 3x7 texture, (0, 4/7, 1, 3/7) gives a viewport of x 0..3 and y 4..7.
		rect.xMin *= _owner.renderTexture.width;
		rect.xMax *= _owner.renderTexture.width;
		rect.yMin *= _owner.renderTexture.height;
		rect.yMax *= _owner.renderTexture.height;

		GL.Viewport(rect);
	}

	RenderBuffer IRenderTextureImpl.ColorBuffer() {
		return _owner.renderTexture.colorBuffer;
	}
	RenderBuffer IRenderTextureImpl.DepthBuffer() {
		return _owner.renderTexture.depthBuffer;
	}

	int IRenderTextureImpl.Width() {
		// Cell size in pixels, truncated by the int cast.
		return (int)(_owner.GetCellRect(_idx).width * _owner.renderTexture.width);
	}
	int IRenderTextureImpl.Height() {
		return (int)(_owner.GetCellRect(_idx).height * _owner.renderTexture.height);
	}
}
