// Stand-in for the NGUI library's UI camera. The touch that it reports is set by the host or a test,
// and Notify sends the event message to the touched object, as NGUI does for the object under a touch.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
    }

    public static Camera currentCamera;
    public static MouseOrTouch currentTouch = new MouseOrTouch();

    public bool useTouch = true;

    public Camera cachedCamera { get { return GetComponent<Camera>(); } }

    void Awake()
    {
        currentCamera = cachedCamera;
    }

    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }
}
