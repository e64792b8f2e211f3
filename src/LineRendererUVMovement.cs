/*
 * Scrolls the main texture of this object's renderer material with Time.time and applies a fixed
 * tiling every frame.
 */
using UnityEngine;

public class LineRendererUVMovement : MonoBehaviour 
{
	private LineRenderer lRenderer;
	public Vector2 mainTexScrollSpeed = new Vector2 (0.5f, 0.5f);
	public Vector2 mainTexScale = new Vector2(0.5f, 0.5f);
	public float minWidth = 0.2f;
	public float maxWidth = 0.5f;
	
	private float aniDir = 1f;
	
	// Use this for initialization
	void Start () 
	{
		lRenderer = gameObject.GetComponent<LineRenderer>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The check and updates go through the GameObject's renderer property, not the cached
		// lRenderer, and nothing is animated when it is null.
		if(renderer != null)
		{
			renderer.material.SetTextureOffset ("_MainTex", new Vector2(Time.time * mainTexScrollSpeed.x, Time.time * mainTexScrollSpeed.y));
			renderer.material.SetTextureScale ("_MainTex", new Vector2(mainTexScale.x, mainTexScale.y));
		}
	}
}
