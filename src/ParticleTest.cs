/*
 * Spawns one copy of the prefab in the field named shit at start, then each frame logs the name of
 * every active particle system under that copy that IsAlive reports as alive.
 */
using UnityEngine;

public class ParticleTest : MonoBehaviour {

    public GameObject shit;
    private GameObject instance;
    void Start()
    {
		instance = Instantiate(shit) as GameObject;
	}
	
	// Update is called once per frame
	void Update ()
    {
        ParticleSystem[] systems = instance.GetComponentsInChildren<ParticleSystem>();
        foreach(ParticleSystem p in systems)
        {
            if (p.IsAlive())
            {
                Debug.Log(" mei chutyie hun  " + p.name);
            }
        }
	}
}
