using UnityEngine;

/// <summary>
/// A window shown over the screens, with a tinted background, built from attached prefabs.
/// </summary>
public abstract class NUIPopup : NUIWindow
{
    public Color bgTintColor { get; set; }

    protected NUIPopup()
    {
        bgTintColor = new Color(0f, 0f, 0f, 0.5f);
    }

    protected override void OnActivate()
    {
    }

    protected void CheckPanelExists()
    {
        if (GetComponent<UIPanel>() == null)
        {
            gameObject.AddComponent<UIPanel>();
        }
    }

    /// <summary>
    /// Makes the prefab NUI/&lt;name&gt; under the parent and gives its component of type T.
    /// </summary>
    protected T AttachPrefab<T>(string prefabName, Transform parent) where T : Component
    {
        GameObject go = (GameObject)Instantiate(Resources.Load(PrefabFolder + prefabName));
        go.name = prefabName;
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        return go.GetComponent<T>();
    }

    protected void SetZOrder(Component element, float z)
    {
        Vector3 position = element.transform.localPosition;
        position.z = z;
        element.transform.localPosition = position;
    }

    /// <summary>
    /// Places the element at a side or corner of the widget, moved by x and y; its depth stays.
    /// </summary>
    protected void LayoutAbsolute(Component element, UIAnchorCustom.Side side, float x, float y, UIWidget relativeTo)
    {
        float sx = side == UIAnchorCustom.Side.TopLeft || side == UIAnchorCustom.Side.Left || side == UIAnchorCustom.Side.BottomLeft ? -0.5f
            : side == UIAnchorCustom.Side.TopRight || side == UIAnchorCustom.Side.Right || side == UIAnchorCustom.Side.BottomRight ? 0.5f : 0f;
        float sy = side == UIAnchorCustom.Side.TopLeft || side == UIAnchorCustom.Side.Top || side == UIAnchorCustom.Side.TopRight ? 0.5f
            : side == UIAnchorCustom.Side.BottomLeft || side == UIAnchorCustom.Side.Bottom || side == UIAnchorCustom.Side.BottomRight ? -0.5f : 0f;

        Vector3 corner = relativeTo.cachedTransform.TransformPoint(new Vector3(sx, sy, 0f));
        Transform parent = element.transform.parent;
        Vector3 local = parent != null ? parent.InverseTransformPoint(corner) : corner;
        element.transform.localPosition = new Vector3(local.x + x, local.y + y, element.transform.localPosition.z);
    }
}
