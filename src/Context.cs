/*
 * Holds one GameObject reference that can be assigned in the Unity Inspector.
 */
using UnityEngine;

public class Context : MonoBehaviour
{
	public GameObject Reference;
}
