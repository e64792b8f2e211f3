using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A place to take cover: a character stands or sits at its inside transform and steps out to its
/// outside one, on its left or right side. Each place around it holds a presence: empty, passable,
/// or covered. Paths that start at this cover are registered with it.
/// </summary>
public class Cover : MonoBehaviour
{
    public enum Place
    {
        In,
        OutStand,
        OutRaise,
    }

    public enum Presence
    {
        Empty,
        Passable,
        Covered,
    }

    public enum PlaceIn
    {
        Sit,
        Stand,
    }

    public enum Side
    {
        Left,
        Right,
    }

    public Transform inside;
    public Transform outside;
    public Side side = Side.Left;
    public PlaceIn placeIn = PlaceIn.Stand;
    public bool broken;

    protected Dictionary<Place, Presence> places = new Dictionary<Place, Presence>();
    protected Quaternion _insideCharacterRotation = Quaternion.identity;

    private List<PlayerPath> _paths = new List<PlayerPath>();

    public Quaternion InsideCharacterRotation
    {
        get { return _insideCharacterRotation; }
    }

    public List<PlayerPath> Paths
    {
        get { return _paths; }
    }

    /// <summary>
    /// Without "Inside" and "Outside" children, both are the cover itself.
    /// </summary>
    protected virtual void Awake()
    {
        if (inside == null)
        {
            inside = transform.Find("Inside") ?? transform;
        }
        if (outside == null)
        {
            outside = transform.Find("Outside") ?? transform;
        }
        ReInit();
    }

    protected virtual void ReInit()
    {
        places.Clear();
        FillOutPlaces();
        PostPlaceIn();
        _insideCharacterRotation = inside.rotation;
    }

    // Places not set yet are empty.
    protected virtual void FillOutPlaces()
    {
        foreach (Place place in System.Enum.GetValues(typeof(Place)))
        {
            if (!places.ContainsKey(place))
            {
                places[place] = Presence.Empty;
            }
        }
    }

    protected virtual void PostPlaceIn()
    {
        places[Place.In] = placeIn == PlaceIn.Sit ? Presence.Passable : Presence.Covered;
    }

    public virtual bool IsSittingIn()
    {
        return placeIn == PlaceIn.Sit;
    }

    public bool IsFullyBroken()
    {
        return broken;
    }

    public bool IsCovered()
    {
        return !IsFullyBroken();
    }

    public Presence PresenceOfPlace(Place place)
    {
        Presence presence;
        return places.TryGetValue(place, out presence) ? presence : Presence.Empty;
    }

    public void AddPath(PlayerPath path)
    {
        _paths.Add(path);
    }

    protected virtual Color GetColor()
    {
        return Color.white;
    }

    protected virtual void OnDestroy()
    {
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = GetColor();
        Gizmos.DrawSphere(transform.position, 0.5f);
    }
}
