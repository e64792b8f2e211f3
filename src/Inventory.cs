using System.Collections.Generic;

/// <summary>
/// The weapons a character carries and the one in its hands.
/// </summary>
public class Inventory
{
    public List<Weapon> weapons = new List<Weapon>();
    public Weapon weapon;
}
