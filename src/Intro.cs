using UnityEngine;

/// <summary>
/// The intro shown while the game boots; it lives beside Boot in the first scene.
/// </summary>
public class Intro : MonoBehaviour
{
}
