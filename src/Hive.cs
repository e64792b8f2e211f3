using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns the scene's enemies from pools, one per kind of enemy, and the limbs that break off
/// them from pools of their own.
/// </summary>
public class Hive : MonoBehaviour
{
    public int maxInstancesPerEnemy = 8;
    public int maxBreakablesPerLimb = 4;

    private Dictionary<string, PoolObject> _pools = new Dictionary<string, PoolObject>();
    private Dictionary<string, BreakableObjectPool> _breakables = new Dictionary<string, BreakableObjectPool>();

    /// <summary>
    /// Spawns the enemy under the parent, at the spawn point or else at the parent; null when its
    /// pool has nothing to give (the request then waits in the pool).
    /// </summary>
    public Character Spawn(string enemyId, GameObject parent, Transform spawnPoint, PoolObject.OnObjectReset onObjectReset)
    {
        EnemyData data = Main.Instance.Data.enemies[enemyId];
        PoolObject pool;
        if (!_pools.TryGetValue(enemyId, out pool))
        {
            pool = new PoolObject(maxInstancesPerEnemy, (GameObject)Resources.Load(data.prefab));
            _pools.Add(enemyId, pool);
        }

        Transform at = spawnPoint != null ? spawnPoint : parent.transform;
        bool created = false;
        LODObject lodObject = null;
        GameObject instance = pool.Instantiate(data, at.position, at.rotation, PoolObject.eLOD.Low, onObjectReset, ref created, ref lodObject);
        if (instance == null)
        {
            return null;
        }
        instance.transform.parent = parent.transform;
        Character character = instance.GetComponent<Character>();
        character.poolObject = lodObject;
        character.enemyData = data;
        instance.SetActive(true);
        return character;
    }

    /// <summary>
    /// A loose, inactive copy of the character's limb, which dissolves once active.
    /// </summary>
    public GameObject Break(Character character, GameObject limb)
    {
        string key = character.name + "/" + limb.name;
        BreakableObjectPool pool;
        if (!_breakables.TryGetValue(key, out pool))
        {
            GameObject root = (GameObject)Instantiate(limb);
            root.AddComponent<BreakableObjectTime>();
            pool = new BreakableObjectPool(maxBreakablesPerLimb, root);
            _breakables.Add(key, pool);
        }
        return pool.Instantiate(character.enemyData, limb.transform.position, limb.transform.rotation);
    }

    private void OnDestroy()
    {
        foreach (PoolObject pool in _pools.Values)
        {
            pool.Reset();
        }
        foreach (BreakableObjectPool pool in _breakables.Values)
        {
            pool.Reset();
        }
    }
}
