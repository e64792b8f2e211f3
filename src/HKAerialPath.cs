using UnityEngine;

/// <summary>
/// A flight path from one aerial pen to another.
/// </summary>
public class HKAerialPath : HdPath
{
    [SerializeField]
    HKAerialPen m_originPen;

    [SerializeField]
    HKAerialPen m_destinationPen;

    public HKAerialPen OriginPen
    {
        get { return m_originPen; }
    }

    public HKAerialPen DestinationPen
    {
        get { return m_destinationPen; }
    }
}
