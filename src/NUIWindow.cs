using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A window of the UI. Open makes it from its prefab (NUI/&lt;type name&gt;, or a bare object when
/// there is none) under the UI root and activates it; windows sort by their priority, then by the
/// order they opened in, the later in front. Close deactivates it and removes it, or keeps it
/// hidden for the next Open when the window is cached. A screen that opens becomes the UI's screen.
/// </summary>
public abstract class NUIWindow : MonoBehaviour
{
    public enum DepthOrderPriority
    {
        Screen,
        Popup,
        Overlay,
    }

    public const string PrefabFolder = "NUI/";

    private static int sOpenCount;

    private bool _closed;

    public int depth { get; private set; }

    private static Dictionary<System.Type, NUIWindow> sCached = new Dictionary<System.Type, NUIWindow>();

    public static T Open<T>() where T : NUIWindow
    {
        NUIWindow cached;
        GameObject go;
        if (sCached.TryGetValue(typeof(T), out cached) && cached != null)
        {
            sCached.Remove(typeof(T));
            go = cached.gameObject;
            go.SetActive(true);
            cached._closed = false;
        }
        else
        {
            go = CreateUnderUi(typeof(T));
        }

        T window = go.GetComponent<T>();
        window.depth = (int)window.GetDepthOrderPriority() * 1000 + (++sOpenCount % 1000);
        go.transform.localPosition = new Vector3(0f, 0f, -window.depth);
        if (window is NUIScreen && Main.Exists)
        {
            Main.Instance.Nui.screen = window as NUIScreen;
        }
        window.OnActivate();
        return window;
    }

    /// <summary>
    /// Makes the UI piece of that type from its prefab (NUI/&lt;type name&gt;, or a bare object when
    /// there is none), named after the type, under the UI root.
    /// </summary>
    internal static GameObject CreateUnderUi(System.Type type)
    {
        GameObject prefab = Resources.Load(PrefabFolder + type.Name) as GameObject;
        GameObject go = prefab != null ? (GameObject)Instantiate(prefab) : new GameObject(type.Name, type);
        go.name = type.Name;
        if (Main.Exists)
        {
            go.transform.parent = Main.Instance.Nui.transform;
        }
        return go;
    }

    public virtual bool IsCached()
    {
        return false;
    }

    /// <summary>
    /// The component of the object at the path below this window.
    /// </summary>
    protected void GetComponent<T>(out T component, string path) where T : Component
    {
        component = transform.Find(path).GetComponent<T>();
    }

    /// <summary>
    /// Makes the element prefab NUI/&lt;path&gt; under the parent and activates it.
    /// </summary>
    protected T AttachElement<T>(string path, Transform parent) where T : NUIElement
    {
        GameObject go = (GameObject)Instantiate(Resources.Load(PrefabFolder + path));
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        T element = go.GetComponent<T>();
        element.Activate();
        return element;
    }

    public virtual DepthOrderPriority GetDepthOrderPriority()
    {
        return DepthOrderPriority.Popup;
    }

    public virtual bool IsFullScreenOverlap()
    {
        return false;
    }

    protected virtual void OnActivate()
    {
    }

    protected virtual void OnDeactivate()
    {
    }

    public void Close()
    {
        if (_closed)
        {
            return;
        }
        _closed = true;
        OnDeactivate();
        if (IsCached())
        {
            gameObject.SetActive(false);
            sCached[GetType()] = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void RefreshPanel()
    {
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.Refresh();
        }
    }
}
