/*
 * Feeds up to three occluders to this object's material as shader vectors and keeps the object
 * placed under them. In adaptive mode, Update moves the object to just above the nearest obstacle
 * below the occluders' centroid. LateUpdate then writes each occluder's local position and radius,
 * and resamples light probes for an ambient colour once the object has moved far enough.
 * AddOccluder fills fixed slots in order and Cleanup empties them.
 */
using UnityEngine;

public class OcclusionController : MonoBehaviour 
{
	public const int MaxOccluders = 3;
	public const float ShadowAltitude = 0.001f;
	public const float ColorSamplingDistanceTreshold = 1.0f;
	
	/// <summary>
	/// One shader property per occluder slot, indexed like _occluders, so its length must match
	/// MaxOccluders.
	/// </summary>
	private string[] _occluderName = new string[] { "_Occluder1", "_Occluder2", "_Occluder3" };
	private string _ambientColorName = "_Ambient";
	
	private Occluder[] _occluders;
	private int _numOccluders;
	
	private Material _material;
	private bool _adaptiveMode;
	
	private Transform _thisTransform;
	private MeshRenderer _thisMeshRenderer;
	
	private Vector3 _lastColorSamplingPos = Vector3.zero;
	
	private void Awake()
	{
		_thisTransform = transform;
		_thisMeshRenderer = GetComponent<MeshRenderer>();
		
		// Reading renderer.material gives this object its own material instance, so the values set
		// here affect only this object.
		_material = _thisMeshRenderer.material;
	}
	
	private void Update()
	{
		if (_adaptiveMode && _numOccluders > 0)
		{
			Vector3 centroid = Vector3.zero;
			for (int i = 0 ; i < _numOccluders ; ++i)
			{
				// A destroyed occluder removes this whole component rather than skipping the slot.
				if (!_occluders[i].transform)
				{
					Destroy(this);
					return;
				}
			
				centroid += _occluders[i].transform.position;
			}
			centroid *= (1.0f / _numOccluders);
			
			const float MaxRayLength = 10.0f;
			const float MaxDist = 10.0f;
			// Casts 10 units straight down from the centroid and keeps the closest hit; with no
			// hit the distance stays 10. A centroid at y 5 with a hit 4 units below places the
			// object at y 1.001, just above the surface.
			RaycastHit[] hits = Physics.RaycastAll(centroid, Vector3.down, MaxRayLength, Const.MaskObstacles);
			float shortestDistance = MaxDist;	
			foreach (RaycastHit hit in hits)
			{
				if (hit.distance < shortestDistance)
					shortestDistance = hit.distance;
			}
			
			_thisTransform.position = centroid + Vector3.down * (shortestDistance - ShadowAltitude);
		}
	}
	
	private void LateUpdate()
	{
		if (_occluders != null && _material != null)
		{
			for (int i = 0 ; i < _numOccluders ; ++i)
			{
				if (_occluders[i].transform != null)
				{
					// LA VECTOR4 EST LOCALE !!!
					Vector4 vec = _thisTransform.worldToLocalMatrix.MultiplyPoint(_occluders[i].transform.position);
					vec.w = _occluders[i].localRadius;
					
					// Clamps the local height to at least the radius, so an occluder never sits
					// closer to the object's plane than its own radius.
					if (vec.z < _occluders[i].localRadius)
						vec.z = _occluders[i].localRadius;
					
					_material.SetVector(_occluderName[i], vec);
				}
			}
			
			if (LightmapSettings.lightProbes)
			{
				// Resamples only after moving more than 1 unit from the last sample. That position
				// starts at the origin, so an object placed within 1 unit of the origin is not
				// sampled until it moves away.
				if ((_lastColorSamplingPos - _thisTransform.position).magnitude > ColorSamplingDistanceTreshold)
				{
					_lastColorSamplingPos = _thisTransform.position;
					LightProbeSampler.InterpolateSH(_thisTransform.position, _thisMeshRenderer);
	
					_material.SetColor(_ambientColorName, LightProbeSampler.ShadeSH(Vector3.down));
				}
			}
		}
	}
	
	public void SetAdaptiveMode(bool flag)
	{
		_adaptiveMode = flag;
	}
	
	public void Cleanup()
	{
		_occluders = null;
		_numOccluders = 0;
	}
	
	public void AddOccluder(Transform transform, float radius)
	{
		if (_occluders == null)
			_occluders = new Occluder[MaxOccluders];
		
        // Occluders beyond the third are ignored without notice.
        if (_numOccluders < MaxOccluders)
		{
			// Converts the world radius to this object's local units through its x axis; with a
			// uniform scale of 2, a radius of 1 becomes 0.5.
			float localRadius = _thisTransform.worldToLocalMatrix.MultiplyVector(new Vector3(radius, 0.0f, 0.0f)).magnitude;
			_occluders[_numOccluders] = new Occluder(transform, radius, localRadius);
			++_numOccluders;
		}
	}
	
	private struct Occluder
	{
		public Transform transform;
		public float worldRadius;
		public float localRadius;
		
		public Occluder(Transform t, float wR, float lR)
		{
			transform = t;
			worldRadius = wR;
			localRadius = lR;
		}
	}
}
