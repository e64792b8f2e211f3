// Stand-in for the NGUI library's panels: a panel keeps its clipping and counts its refreshes; the
// draggable panel really moves its contents.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public int refreshCount { get; private set; }

    public void Refresh() { refreshCount++; }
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

    public void MoveRelative(Vector3 relative)
    {
        if (!mStarted) Awake();
        transform.localPosition += relative;
    }

    public void ResetPosition()
    {
        if (mStarted) transform.localPosition = mStart;
        currentMomentum = Vector3.zero;
    }
}
