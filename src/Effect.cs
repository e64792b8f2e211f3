using UnityEngine;

/// <summary>
/// An effect: playing it sends OnEffect to everything below it.
/// </summary>
public class Effect : MonoBehaviour
{
    public void Play()
    {
        gameObject.BroadcastMessage("OnEffect", null, SendMessageOptions.DontRequireReceiver);
    }
}
