using UnityEngine;

/// <summary>
/// Marks a weapon that does not overheat, for the developer test menu.
/// </summary>
public class OverheatDisabledModifier : MonoBehaviour
{
}
