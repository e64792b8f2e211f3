using UnityEngine;

/// <summary>
/// The tutorial, present in the scene while it runs. Finish tells the game it is over.
/// </summary>
public class Tutorial : MonoBehaviour
{
    private static Tutorial sInstance;

    public static bool IsRunning()
    {
        return sInstance != null;
    }

    private void Awake()
    {
        sInstance = this;
    }

    private void OnDestroy()
    {
        if (sInstance == this)
        {
            sInstance = null;
        }
    }

    public void Finish()
    {
        Main.Instance.Events.onFinishTutorial();
        Destroy(gameObject);
    }
}
