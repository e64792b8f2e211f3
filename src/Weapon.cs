using UnityEngine;

/// <summary>
/// A weapon that a character holds.
/// </summary>
public class Weapon : MonoBehaviour
{
}
