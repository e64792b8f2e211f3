using UnityEngine;

/// <summary>
/// Whether the device can reach the internet.
/// </summary>
public class InternetReachability
{
    public bool Reachable
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }
}
