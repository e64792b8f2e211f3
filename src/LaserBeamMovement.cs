/*
 * Animates a LineRenderer's material each frame so the beam looks alive. Start caches the
 * renderer's material, and Update then scrolls the main and noise textures with Time.time, sets
 * the noise tiling and pulses the alpha of the core and noise colours.
 */
using UnityEngine;

public class LaserBeamMovement : MonoBehaviour
{
	private LineRenderer lRenderer;
	private Material lMaterial;
	public float laserOffset;
	public Vector2 mainTexScrollSpeed = new Vector2 (0.5f, 0.5f);
	public Vector2 noiseTexScrollSpeed = new Vector2 (0.5f, 0.5f);
	public Vector2 glowTexScrollSpeed = new Vector2(0.5f, 0.5f);
	public float laserCorePulseSpeed = 1.5f;
	public float laserNoisePulseSpeed = 1.5f;
	public float glowStreakSpeed = 0.5f;
	public Vector2 noiseScale = new Vector2(0.5f, 0.5f);
	public float minWidth = 0.2f;
	public float maxWidth = 0.5f;
	
	private float aniDir = 1f;
	
	// Use this for initialization
	void Start () 
	{
		lRenderer = gameObject.GetComponent<LineRenderer>();
		// Reading .material gives this renderer its own material instance, so the property changes
		// in Update affect only this beam and not others sharing the material.
		lMaterial = lRenderer.material;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Offsets grow linearly with Time.time scaled by laserOffset, so a laserOffset of 0
		// freezes both textures whatever the scroll speeds; e.g. laserOffset 2 and speed x 0.5
		// give an x offset of 3 at 3 s.
		lMaterial.SetTextureOffset ("_MainTex", new Vector2(Time.time * laserOffset * mainTexScrollSpeed.x, Time.time * laserOffset * mainTexScrollSpeed.y));
		lMaterial.SetTextureOffset ("_NoiseTex", new Vector2(Time.time * laserOffset * noiseTexScrollSpeed.x, Time.time * laserOffset * noiseTexScrollSpeed.y));
		lMaterial.SetTextureScale ("_NoiseTex", new Vector2(noiseScale.x, noiseScale.y));
		
		Color laserCoreColor = lMaterial.GetColor ("_LaserCoreColor");
		Color laserNoiseColor = lMaterial.GetColor ("_LaserNoiseColor");
		
		// PingPong returns 0..0.75, so core alpha swings between 0.5 and 1.25, while the noise
		// alpha below swings between 0 and 1.
		laserCoreColor.a = 0.5f + Mathf.PingPong (Time.time*laserCorePulseSpeed, 0.75f); 
		lMaterial.SetColor ("_LaserCoreColor", laserCoreColor);
		
		laserNoiseColor.a = Mathf.PingPong (Time.time*laserNoisePulseSpeed, 1f); 
		lMaterial.SetColor ("_LaserNoiseColor", laserNoiseColor);
	}
}
