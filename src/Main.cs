using UnityEngine;

/// <summary>
/// The game's root object, kept for the whole run: it holds the UI.
/// </summary>
public class Main : MonoBehaviour
{
    private static Main sInstance;

    public static Main Instance
    {
        get { return sInstance; }
    }

    public static bool Exists
    {
        get { return sInstance != null; }
    }

    public NUIManager Nui { get; private set; }

    private void Awake()
    {
        sInstance = this;
        DontDestroyOnLoad(gameObject);
        Nui = NUIManager.Create(transform);
    }

    private void OnDestroy()
    {
        if (sInstance == this)
        {
            sInstance = null;
        }
    }
}
