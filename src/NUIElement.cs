using UnityEngine;

/// <summary>
/// A piece of the UI made from its prefab (NUI/&lt;type name&gt;, or a bare object when there is none)
/// and removed when done with.
/// </summary>
public class NUIElement : MonoBehaviour
{
    public static T Create<T>() where T : NUIElement
    {
        T element = NUIWindow.CreateUnderUi(typeof(T)).GetComponent<T>();
        element.Activate();
        return element;
    }

    internal void Activate()
    {
        OnActivate();
    }

    protected virtual void OnActivate()
    {
    }

    public void Remove()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// The component of the object at the path below this one.
    /// </summary>
    protected void GetComponent<T>(ref T component, string path) where T : Component
    {
        component = transform.Find(path).GetComponent<T>();
    }
}
