using UnityEngine;

/// <summary>
/// A character of the mission: it walks to a point at a speed, turning to face its way, until it
/// gets there or is stopped. It carries the weapons below it, takes hits until its health runs out,
/// and is counted by the scene while it is active.
/// </summary>
public class Character : MonoBehaviour
{
    public float maxHealth = 100f;
    public float health;
    public bool godMode;
    public bool isEnemy;
    public Inventory inventory;
    // Set by the hive for an enemy it spawned from a pool: its pool entry and the data it came from.
    public LODObject poolObject;
    public EnemyData enemyData;

    private Vector3 _destination;
    private float _speed;
    private bool _moving;

    public void MoveTo(Vector3 destination, float speed)
    {
        _destination = destination;
        _speed = speed;
        _moving = true;
    }

    public bool IsMoving()
    {
        return _moving;
    }

    public void Stop()
    {
        _moving = false;
    }

    /// <summary>
    /// Puts the character at the position, facing along forward; stopMoving also ends a walk.
    /// </summary>
    public void TeleportTo(bool stopMoving, Vector3 position, Vector3 forward)
    {
        if (stopMoving)
        {
            Stop();
        }
        transform.position = position;
        transform.rotation = Quaternion.LookRotation(forward);
    }

    private void Awake()
    {
        inventory = new Inventory();
        inventory.weapons.AddRange(GetComponentsInChildren<Weapon>(true));
        inventory.weapon = inventory.weapons.Find(w => w.gameObject.activeSelf);
    }

    private void OnEnable()
    {
        health = maxHealth;
        if (Scene.Exists())
        {
            Scene.CharsAll.Add(this);
            if (isEnemy)
            {
                Scene.Enemies.Add(this);
            }
        }
    }

    private void OnDisable()
    {
        if (Scene.Exists())
        {
            Scene.CharsAll.Remove(this);
            Scene.Enemies.Remove(this);
        }
    }

    public Vector3 Center()
    {
        Collider body = GetComponent<Collider>();
        return body != null ? body.bounds.center : transform.position;
    }

    /// <summary>
    /// Lowers health by the hit's damage, unless in god mode or the player while the invulnerable
    /// player setting is on. A character whose health reaches zero leaves at the end of the frame.
    /// </summary>
    public void OnDamage(HitInfo hit)
    {
        if (godMode || (this == Scene.Player && Main.Instance.RobocopSettings.InvulnerablePlayer))
        {
            return;
        }
        health = Mathf.Max(0f, health - hit.damage * hit.damageMultiplier);
    }

    /// <summary>
    /// Breaks the limb off: a loose copy from the hive's pool falls along the direction with the
    /// force and dissolves, while the limb is hidden (a pooled character shows it again when reused).
    /// </summary>
    public void DropLimb(GameObject limb, Vector3 direction, float force)
    {
        GameObject part = Scene.Hive.Break(this, limb);
        foreach (Rigidbody body in part.GetComponentsInChildren<Rigidbody>(true))
        {
            body.isKinematic = false;
            body.velocity = direction * force;
        }
        part.SetActive(true);
        limb.SetActive(false);
        if (poolObject != null)
        {
            poolObject.hiddenObjects.Add(limb);
        }
    }

    /// <summary>
    /// Takes the next (or previous) weapon carried into the hands; for the player it becomes the
    /// equipped weapon.
    /// </summary>
    public void SwitchToNextWeaponInInventory(bool forward)
    {
        int count = inventory.weapons.Count;
        if (count == 0)
        {
            return;
        }
        int index = (inventory.weapons.IndexOf(inventory.weapon) + (forward ? 1 : count - 1)) % count;
        inventory.weapon = inventory.weapons[index];
        foreach (Weapon weapon in inventory.weapons)
        {
            weapon.gameObject.SetActive(weapon == inventory.weapon);
        }
        if (this == Scene.Player)
        {
            Main.Instance.PlayerInfo.weapons.equipped = inventory.weapon.weaponId;
        }
    }

    protected virtual void LateUpdate()
    {
        if (health <= 0f)
        {
            gameObject.SetActive(false);
        }
    }

    protected virtual void Update()
    {
        if (!_moving)
        {
            return;
        }

        Vector3 way = _destination - transform.position;
        if (way.sqrMagnitude > 0.0001f)
        {
            transform.rotation = Quaternion.LookRotation(way);
        }
        transform.position = Vector3.MoveTowards(transform.position, _destination, _speed * Time.deltaTime);
        if (transform.position == _destination)
        {
            _moving = false;
        }
    }
}
