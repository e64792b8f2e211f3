using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A window of the UI. Open makes it from its prefab (NUI/&lt;type name&gt;, or a bare object when
/// there is none) under the UI root and activates it; windows sort by their priority, then by the
/// order they opened in, the later in front. Close deactivates and removes it.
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

    public static T Open<T>() where T : NUIWindow
    {
        GameObject prefab = Resources.Load(PrefabFolder + typeof(T).Name) as GameObject;
        GameObject go = prefab != null ? (GameObject)Instantiate(prefab) : new GameObject(typeof(T).Name, typeof(T));
        go.name = typeof(T).Name;
        if (Main.Exists)
        {
            go.transform.parent = Main.Instance.Nui.transform;
        }

        T window = go.GetComponent<T>();
        window.depth = (int)window.GetDepthOrderPriority() * 1000 + (++sOpenCount % 1000);
        go.transform.localPosition = new Vector3(0f, 0f, -window.depth);
        window.OnActivate();
        return window;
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
        Destroy(gameObject);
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
