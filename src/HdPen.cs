using UnityEngine;

/// <summary>
/// A pen: a locator that one unit at a time occupies; patrol pens are for units outside war.
/// </summary>
public class HdPen : Locator
{
    public bool m_isPatrol;

    public GameObject occupant;

    public override bool IsFreeToOccupy()
    {
        return occupant == null;
    }
}
