using UnityEngine;

/// <summary>
/// A door opened and closed by the mission's scripts.
/// </summary>
public class ManualDoor : MonoBehaviour
{
    public bool IsOpen { get; private set; }

    public void Open()
    {
        IsOpen = true;
    }

    public void Close()
    {
        IsOpen = false;
    }
}
