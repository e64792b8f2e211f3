using UnityEngine;

public class DestroyAfterTime : MonoBehaviour {
	
	public float time;
	
	private float mTimer;
	
	// Use this for initialization
	void Start () {
		mTimer = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
		// Time.deltaTime is scaled, so the countdown stops while Time.timeScale is 0.
		mTimer += Time.deltaTime;
		// A time of zero or less removes the object on the first frame.
		if ( mTimer >= time )
		{
			Destroy(this.gameObject);
		}
	}
}
