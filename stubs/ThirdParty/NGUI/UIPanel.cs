// Stand-in for the NGUI library's panels: a panel keeps its clipping and counts its refreshes; the
// draggable panel really moves its contents.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public int refreshCount { get; private set; }

    // The clipped area: its centre in x and y, its size in z and w (in this panel's space).
    public Vector4 clipRange { get; set; }

    public void Refresh() { refreshCount++; }

    // How far content spanning min..max must move to sit within the clipped area: content smaller
    // than the area stays inside it, larger content covers it.
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        Vector4 clip = clipRange;
        return new Vector3(
            Constrain(min.x, max.x, clip.x - clip.z * 0.5f, clip.x + clip.z * 0.5f),
            Constrain(min.y, max.y, clip.y - clip.w * 0.5f, clip.y + clip.w * 0.5f), 0f);
    }

    static float Constrain(float min, float max, float areaMin, float areaMax)
    {
        if (max - min < areaMax - areaMin)
        {
            if (min < areaMin) return areaMin - min;
            if (max > areaMax) return areaMax - max;
        }
        else
        {
            if (min > areaMin) return areaMin - min;
            if (max < areaMax) return areaMax - max;
        }
        return 0f;
    }
}

public class UIDraggablePanel : MonoBehaviour
{
    public Vector3 currentMomentum = Vector3.zero;

    Vector3 mStart;
    bool mStarted;

    void Awake()
    {
        mStart = transform.localPosition;
        mStarted = true;
    }

    // Moves the content; the panel's clipped area moves the other way, so it stays where it was.
    public void MoveRelative(Vector3 relative)
    {
        if (!mStarted) Awake();
        transform.localPosition += relative;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null) panel.clipRange -= new Vector4(relative.x, relative.y, 0f, 0f);
    }

    // The bounds of the widgets below, in this panel's space.
    public Bounds bounds
    {
        get
        {
            var b = new Bounds();
            bool first = true;
            foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
            {
                foreach (Vector3 corner in new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) })
                {
                    Vector3 p = transform.InverseTransformPoint(w.cachedTransform.TransformPoint(corner));
                    if (first) { b = new Bounds(p, Vector3.zero); first = false; }
                    else b.Encapsulate(p);
                }
            }
            return b;
        }
    }

    public void ResetPosition()
    {
        if (mStarted) MoveRelative(mStart - transform.localPosition);
        currentMomentum = Vector3.zero;
    }
}

// Lays its active children out in rows (or columns) of cells, in name order when sorted.
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;
    public bool sorted;

    public void Reposition()
    {
        var children = new System.Collections.Generic.List<Transform>();
        foreach (Transform child in transform) if (child.gameObject.activeSelf) children.Add(child);
        if (sorted) children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        int x = 0, y = 0;
        foreach (Transform child in children)
        {
            float depth = child.localPosition.z;
            child.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, depth) : new Vector3(cellWidth * y, -cellHeight * x, depth);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
    }
}
