using UnityEngine;

/// <summary>
/// A character of the mission: it walks to a point at a speed, turning to face its way, until it
/// gets there or is stopped.
/// </summary>
public class Character : MonoBehaviour
{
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
