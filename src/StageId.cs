using UnityEngine;

/// <summary>
/// The stage of the mission that the locators below it belong to.
/// </summary>
public class StageId : MonoBehaviour
{
    public int Stage;
}
