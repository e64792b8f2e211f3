using UnityEngine;

public class ParticleTest : MonoBehaviour {

    public GameObject shit;
    private GameObject bigShit;
    void Start()
    {
		bigShit = Instantiate(shit) as GameObject;
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Particle systems are fetched again every frame, so children added after Start are
        // included.
        ParticleSystem[] shitSystems = bigShit.GetComponentsInChildren<ParticleSystem>();
        foreach(ParticleSystem p in shitSystems)
        {
            if (p.IsAlive())
            {
                Debug.Log(" mei chutyie hun  " + p.name);
            }
        }
	}
}
