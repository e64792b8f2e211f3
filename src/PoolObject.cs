/*
 * Keeps clones of per-level-of-detail resource objects, with a separate creation cap for each
 * level, and hands them out positioned and rotated. Instantiate creates a clone while that level
 * is under its cap, and turret enemies always get a new clone. Otherwise it reuses an inactive
 * clone of the requested level or, failing that, of a lower level. If nothing is idle it queues
 * the request and returns null. Reused clones are restored and passed to the optional callback,
 * and Destroy makes an instance reusable again.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Fenlerel.System.Debug;
using System;

public class PoolObject
{
    public enum eLOD
    {
        Low = 0,
        High,
        /// <summary>
        /// Count is the number of levels, two, and sizes both the cap array and the resource list.
        /// </summary>
        Count
    }

    private List<GameObject> mLODResourceObjects;
    private List<LODObject> mInstances;
    private int[] mMaxInstances;
    List<RequestObject> mRequestQueue;
    public delegate void OnObjectReset(GameObject go);
    /// <summary>
    /// Only Low gets a cap here, so High requests never create a clone and fall back to idle Low
    /// clones; the same root serves both levels and is not deactivated.
    /// </summary>
    public PoolObject(int maxInstance, GameObject rootObject)
    {
        mMaxInstances = new int[(int)eLOD.Count];
        mMaxInstances[(int)eLOD.Low] = maxInstance;

        for(int i = 1; i < (int)eLOD.Count; ++i)
        {
            mMaxInstances[i] = 0;
        }

        mInstances = new List<LODObject>();
        mRequestQueue = new List<RequestObject>();
        mLODResourceObjects = new List<GameObject>();

        for(int i = 0; i < (int)eLOD.Count; ++i)
        {
            mLODResourceObjects.Add(rootObject);
        }
    }
    /// <summary>
    /// Both arrays need at least Count entries; a null root for a level falls back to the Low root,
    /// e.g. {low, null} clones low for both levels.
    /// </summary>
    public PoolObject(int[] maxInstance, GameObject[] rootObject)
    {
        mMaxInstances = new int[(int)eLOD.Count];

        for(int i = 0; i < (int)eLOD.Count; ++i)
        {
            mMaxInstances[i] = maxInstance[i];
        }

        mInstances = new List<LODObject>();
        mRequestQueue = new List<RequestObject>();
        mLODResourceObjects = new List<GameObject>();

        for(int i = 0; i < (int)eLOD.Count; ++i)
        {
            if(rootObject[i] != null)
            {
                rootObject[i].SetActive(false);
                mLODResourceObjects.Add(rootObject[i]);
            }
            else
            {
                mLODResourceObjects.Add(rootObject[0]);
            }
        }
    }
    
    public bool IsLODAvailable(eLOD lod)
    {
        List<LODObject> found = mInstances.Where(c => c.objectLOD == lod && !c.lodObject.activeSelf).ToList();
        if (found.Count > 0)
        {
            return true;
        }

        return false;
    }

    public GameObject Instantiate(BaseData enemyData, Vector3 position, Quaternion quaternion, eLOD lod, OnObjectReset onObjectReset, ref bool created, ref LODObject characterPoolObject)
    {
        // The cap counts every clone of this level, active or not, so it bounds total creations
        // rather than concurrent use.
        int current = mInstances.Where(c => c.objectLOD == lod).Count();
        if (current < mMaxInstances[(int)lod])
        {
            GameObject instance = Create(position, quaternion, lod);
            LODObject lodObject = new LODObject(lod, instance);
            mInstances.Add(lodObject);
            characterPoolObject = lodObject;
            created = true;
            return instance;

        }

        EnemyData enemy = enemyData as EnemyData;
        if (enemy != null && enemy.CharacterType == CharacterData.eCharacterType.Turret)
        {
            GameObject instance = Create(position, quaternion, lod);
            LODObject lodObject = new LODObject(lod, instance);
            mInstances.Add(lodObject);
            characterPoolObject = lodObject;
            created = true;
            return instance;
        }

        //if turret, no need to reuse object to avoid time outside camera out of view

        List<LODObject> found = mInstances.Where(c => c.objectLOD == lod && !c.lodObject.activeSelf).ToList();
        // Fallback only walks downward: a High request with no idle High tries Low, but a Low
        // request never borrows High, and the returned clone can carry a lower objectLOD than
        // requested.
        if (found.Count == 0 && lod > 0)
        {
            int lowLod = (int)lod - 1;
            while (found.Count == 0 && lowLod >= 0)
            {
                found = mInstances.Where(c => (int)c.objectLOD == lowLod && !c.lodObject.activeSelf).ToList();
                lowLod--;
            }
        }

        for (int i = 0; i < found.Count; ++i)
        {
            if (!found[i].lodObject.activeSelf)
            {
                created = false;
                found[i].lodObject.transform.position = position;
                found[i].lodObject.transform.rotation = quaternion;
                for (int n = 0; n < found[i].hiddenObjects.Count; n++)
                {
                    found[i].hiddenObjects[n].SetActive(true);
                }
                // The clone is returned inactive, and the callback sees it in that state.
                found[i].ResetRagDoll();
                found[i].lodObject.SetActive(false);
                if (onObjectReset != null)
                {
                    onObjectReset(found[i].lodObject);
                }
                characterPoolObject = found[i];
                // Clearing after reactivation means each hidden part is restored once per reuse.
                found[i].hiddenObjects.Clear();
                return found[i].lodObject;
            }
        }

        // With nothing idle, characterPoolObject is left untouched and null tells the caller the
        // request was queued instead.
        created = false;
        RequestObject request = new RequestObject();
        request.position = position;
        request.rotation = quaternion;
        request.onObjectReset = onObjectReset;
        mRequestQueue.Add(request);
        return null;
    }

    public void Destroy(GameObject instance)
    {
        instance.transform.rotation = new Quaternion(0, 0, 0, 0);
        // The instance stays in mInstances, so a later Instantiate of its level can pick it up.
        instance.SetActive(false);
    }

    public void Reset()
    {
        while (mInstances.Count > 0)
        {
            mInstances[0].hiddenObjects.Clear();
            mInstances[0].lodObject.transform.parent = null;
            GameObject.Destroy(mInstances[0].lodObject);
            mInstances.RemoveAt(0);
        }
        mInstances.Clear();
        // Pending requests are dropped too; with the list empty, the caps allow fresh creation
        // again.
        mRequestQueue.Clear();
    }
    
    public GameObject[] GetRootObjects()
    {
        if (mLODResourceObjects != null)
            return mLODResourceObjects.ToArray();
        return null;
    }

    GameObject Create(Vector3 position, Quaternion quaternion, eLOD lod)
    {
        GameObject go = UnityEngine.Object.Instantiate(mLODResourceObjects[(int)lod]) as GameObject;
        HdShaderManager.Instance.ApplyShaders_r(go);
        go.transform.position = position;
        go.transform.rotation = quaternion;
        return go;
    }
}
