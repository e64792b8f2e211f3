using UnityEngine;

/// <summary>
/// A behaviour that names the log it writes to.
/// </summary>
public class MonoBehaviourExt : MonoBehaviour
{
    public string logName { get; private set; }

    protected void LogTo(string name)
    {
        logName = name;
    }
}
