/*
 * Runs in the editor and at runtime, holding a camera move along an HdPath: a time value, a
 * look-at target, and start and end field-of-view values. Point queries are forwarded to the path,
 * and Init initialises the path and sets Initialized.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HdCameraPath : MonoBehaviour
{
    [SerializeField]
    private float m_time = 0f;

    [SerializeField]
    private HdPath m_path;

    [SerializeField]
    private Transform m_lookAtObj;

    [SerializeField]
    private float m_startFoV = 40f;

    [SerializeField]
    private float m_endFoV = 40f;

    public bool Initialized { get; private set; }

    public float Time 
    {
        get { return m_time;  }
        set { m_time = value; }
    }

    public bool LookAt
    {  
        // Always true, whether or not a look-at transform is set.
        get { return true; }
    }

    public float StartFoV
    {
        get { return m_startFoV; }
        set { m_startFoV = value; }
    }

    public float EndFoV
    {
        get { return m_endFoV; }
        set { m_endFoV = value; }
    }

    public int NumPathPoints
    {
        get { return m_path.GetNumberOfPoints(); }
    }

    public void Init()
    {
        m_path.Init();
        Initialized = true;
    }

    public Vector3 GetPointAt(float t)
    {
        return m_path.GetPointAt(t);
    }

    public Transform GetLookAt()
    {
        return m_lookAtObj;
    }

    public void SetPath(HdPath path)
    {
        // Does not clear Initialized, so after the path is swapped that flag does not show whether
        // Init has run on the new one.
        this.m_path = path;
    }

    public void SetLookAt(Transform lookAtObj)
    {
        m_lookAtObj = lookAtObj;
    }
}
