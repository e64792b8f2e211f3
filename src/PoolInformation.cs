/*
 * Holds pooled-object data. RequestObject carries the spawn position, rotation and reset callback
 * for a request. LODObject pairs a level of detail with its GameObject and makes every child
 * rigidbody kinematic when it is built, so ragdoll physics stay off until something changes them.
 */
using UnityEngine;
using System.Collections.Generic;

public class RequestObject
{
    public PoolObject.OnObjectReset onObjectReset;
    public Vector3 position;
    public Quaternion rotation;
}

public class LODObject
{
    public PoolObject.eLOD objectLOD;
    public GameObject lodObject;
    public List<GameObject> hiddenObjects;

    public LODObject(PoolObject.eLOD lod, GameObject gc)
    {
        objectLOD = lod;
        lodObject = gc;

        hiddenObjects = new List<GameObject>();

        ResetRagDoll();
    }

    public void ResetRagDoll()
    {
        Rigidbody[] rigidBodies = lodObject.GetComponentsInChildren<Rigidbody>();

        if (rigidBodies.Length == 0)
            return;

        foreach (Rigidbody rBody in rigidBodies)
        {
            rBody.isKinematic = true;
        }
    }
}
