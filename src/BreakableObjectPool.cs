/*
 * Keeps a capped set of clones of one root object and hands them out positioned and rotated. It
 * creates new clones until the cap is reached, then reuses an inactive one, and when all are
 * active it takes over the one that has run longest. The root is deactivated at construction, and
 * Instantiate never activates what it returns. Entries are LODObject wrappers whose rag doll is
 * reset on each reuse. Destroy only deactivates entries so they can be reused, while Reset
 * destroys them and empties the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using Fenlerel.System.Debug;
using System;

public class BreakableObjectPool
{
    public enum eBreakbaleObjects
    {
        Head = 0,
        Arm_Left,
        Arm_Right,
        Leg_Left,
        Leg_Right,
        Upper_body,
        /// <summary>
        /// Count follows the last part, so it equals the number of parts, six.
        /// </summary>
        Count
    }

    public delegate void OnObjectReset(GameObject go);
    private GameObject mRootObject;
    private List<LODObject> mInstances;
    /// <summary>
    /// Cap on clones ever created; once the count reaches it, Instantiate switches from creating to
    /// reusing.
    /// </summary>
    private int mMaxInstances;

    public BreakableObjectPool(int maxInstance, GameObject rootObject)
    {
        mMaxInstances = maxInstance;
        mInstances = new List<LODObject>();
        mRootObject = rootObject;
        mRootObject.SetActive(false);
    }
    /// <summary>
    /// Lowering the cap below the current count removes nothing; it only stops further creation.
    /// </summary>
    public void UpdateMaxInstance(int addition)
    {
        mMaxInstances += addition;
    }
    public GameObject Instantiate(EnemyData enemyData, Vector3 position, Quaternion quaternion)
    {
        if (mInstances.Count < mMaxInstances)
        {
            GameObject instance = Create(position, quaternion);
            // New entries are always tagged Low, the only level this pool uses.
            mInstances.Add(new LODObject(PoolObject.eLOD.Low, instance));
            return instance;
        }

        // The first inactive entry in list order wins, so list order decides which idle part is
        // reused.
        for (int i = 0; i < mInstances.Count; ++i)
        {
            if (!mInstances[i].lodObject.activeSelf)
            {
                mInstances[i].lodObject.transform.position = position;
                mInstances[i].lodObject.transform.rotation = quaternion;
                mInstances[i].ResetRagDoll();
                return mInstances[i].lodObject;
            }
        }

        // With every part in use, the list is sorted by elapsed time ascending and the last one,
        // the longest-running, is taken over while still active and moved as an idle part is.
        // Each part needs a BreakableObjectTime in its children.
        mInstances.Sort(delegate (LODObject x, LODObject y)
           {
               BreakableObjectTime a = x.lodObject.GetComponentInChildren<BreakableObjectTime>();
               BreakableObjectTime b = y.lodObject.GetComponentInChildren<BreakableObjectTime>();
               return a.ElapsedTime.CompareTo(b.ElapsedTime);
           });

        HdDebug.Assert(mInstances.Count > 0, String.Format("No instances for {0}", enemyData.name));
        LODObject oldest = mInstances[mInstances.Count - 1];
        oldest.lodObject.transform.position = position;
        oldest.lodObject.transform.rotation = quaternion;
        oldest.ResetRagDoll();
        return oldest.lodObject;
    }
    public void Destroy()
    {
        for (int i = 0; i < mInstances.Count; ++i)
        {
            mInstances[i].lodObject.SetActive(false);
        }
    }

    public void Reset()
    {
        while (mInstances.Count > 0)
        {
            // Each entry is detached from its parent before destruction and removed from the front
            // until the list is empty.
            mInstances[0].lodObject.transform.parent = null;
            GameObject.Destroy(mInstances[0].lodObject);
            mInstances.RemoveAt(0);
        }
        mInstances.Clear();
    }
    GameObject Create(Vector3 position, Quaternion quaternion)
    {
        GameObject instance = UnityEngine.Object.Instantiate(mRootObject) as GameObject;
        instance.transform.position = position;
        instance.transform.rotation = quaternion;
        return instance;
    }
}
