/*
 * Lets an object take part in motion blur by switching its rendering to a velocity-capture
 * material around a velocity render. On enable it registers with MotionBlurPostEffect and builds
 * the capture material. PreMotionRender sets the previous model-view matrices and swaps the
 * material in; PostMotionRender records this frame's transform and restores normal rendering, so
 * the two calls must be paired. Skinned meshes are baked each frame into a hidden mesh object
 * whose tangents carry the previous frame's vertex positions.
 */
using UnityEngine;

[AddComponentMenu ("Helios/PostProcess/MotionBlurPostEffectCaptureVelocityHelper")]
[ExecuteInEditMode]
public class MotionBlurPostEffectCaptureVelocityHelper : MonoBehaviour
{
    private const string MOTION_BLUR_DUMMY_SHADER = "Helios/Post Effect/Motion Blur (Dummy)";
    private const string MOTION_BLUR_DUMMY_SKINNED_SHADER = "Helios/Post Effect/Motion Blur (Dummy Skinned)";

    /// <summary>
    /// Static, so the shader lookup happens once and every instance shares the result.
    /// </summary>
    private static Shader _dummyShader;
    private static Shader _dummySkinnedShader;
    private Renderer _renderer;
    private Transform _transform;
    /// <summary>
    /// Last frame's local-to-world matrix, updated in PostMotionRender.
    /// </summary>
    private Matrix4x4 _prevM = Matrix4x4.identity;
    private Material _velocityCaptureMaterial;
    private Material[] _oldMaterials;

    /// <summary>
    /// While true, the previous matrix and vertices are taken from the current frame, so the first
    /// capture shows no motion.
    /// </summary>
    private bool _firstTime = true;

    // Skinning
    private bool _skinning;
    private SkinnedMeshRenderer _skinningRenderer;
    private Mesh _frozenMesh;
    private MeshFilter _frozenMeshFilter;
    private Renderer _frozenRenderer;
    private Transform _frozenTransform;
    private Vector3 [] _prevVertices;
    /// <summary>
    /// Previous vertex positions packed as Vector4 with w = 1, so they can be assigned to
    /// Mesh.tangents.
    /// </summary>
    private Vector4 [] _prevVerticesAsTangets;

    /// <summary>
    /// The renderer that carries the capture material between PreMotionRender and PostMotionRender.
    /// </summary>
    public Renderer velocityRenderer
    {
        get { return _skinning ? _frozenRenderer : _renderer; }
    }

    void Awake ()
    {
        _transform = transform;
    }

    void OnEnable ()
    {
        // With no renderer the component disables itself and returns before registering or
        // creating anything.
        _renderer = renderer;

        if (null == _renderer)
        {
            Debug.LogWarning (GetType () + ": " + name + " ignored for motion blur - does not have a renderer");
            enabled = false;
            return;
        }

        MotionBlurPostEffect.RegisterObject (this);
        // Re-enabling restarts the motion history instead of blending from a stale earlier pose.
        _firstTime = true;

        if (null == _dummyShader)
        {
            _dummyShader = Shader.Find (MOTION_BLUR_DUMMY_SHADER);
            _dummySkinnedShader = Shader.Find (MOTION_BLUR_DUMMY_SKINNED_SHADER);
        }
        _skinning = _renderer is SkinnedMeshRenderer;
        
        if (true == _skinning)
        {
            _velocityCaptureMaterial = new Material (_dummySkinnedShader);

            _skinningRenderer = _renderer as SkinnedMeshRenderer;
            _frozenMesh = new Mesh ();
            _frozenMesh.name = name + " [frozen Mesh] " + GetType ();

            // The frozen object is hidden and never saved, and its renderer stays off except
            // between PreMotionRender and PostMotionRender.
            GameObject frozenGO = new GameObject (name + " [frozen] " + GetType (), new System.Type [] { typeof (MeshFilter), typeof (MeshRenderer) } );
            frozenGO.hideFlags = HideFlags.HideAndDontSave;
            _frozenTransform = frozenGO.transform;

            _frozenMeshFilter = frozenGO.GetComponent <MeshFilter> ();
            _frozenMeshFilter.hideFlags = HideFlags.HideAndDontSave;
            _frozenMeshFilter.sharedMesh = _frozenMesh;

            _frozenRenderer = frozenGO.GetComponent <MeshRenderer> ();
            _frozenRenderer.hideFlags = HideFlags.HideAndDontSave;
            _frozenRenderer.sharedMaterial = _velocityCaptureMaterial;
            _frozenRenderer.enabled = false;
        }
        else
        {
            _velocityCaptureMaterial = new Material (_dummyShader);
        }

        _velocityCaptureMaterial.name = name + " [Capture Velocity Field Material] " + GetType ();
        _velocityCaptureMaterial.hideFlags = HideFlags.HideAndDontSave;
    }

    void OnDisable ()
    {
        if (true == _skinning)
        {
            // Destroying the frozen GameObject also removes its filter and renderer; the mesh is a
            // separate object and needs its own destroy.
            DestroyImmediate (_frozenRenderer.gameObject);
            DestroyImmediate (_frozenMesh);
            _frozenMesh = null;
            _skinningRenderer = null;
            _frozenMeshFilter = null;
            _frozenTransform = null;

            _prevVertices = null;
            _prevVerticesAsTangets = null;

            _skinning = false;
        }
        if (null != _velocityCaptureMaterial)
        {
            DestroyImmediate (_velocityCaptureMaterial);
            _velocityCaptureMaterial = null;
        }
        MotionBlurPostEffect.DeregisterObject (this);
    }

    public void PreMotionRender (ref Matrix4x4 PREV_V, ref Matrix4x4 PREV_VP)
    {
        if (true == _firstTime)
        { _prevM = _transform.localToWorldMatrix; }

        // Combines last frame's model matrix with the previous view and view-projection matrices
        // supplied by the caller.
        Matrix4x4 PREV_MV = PREV_V * _prevM;
        Matrix4x4 PREV_MVP = PREV_VP * _prevM;

        _velocityCaptureMaterial.SetMatrix ("_PREV_MV", PREV_MV);
        _velocityCaptureMaterial.SetMatrix ("_PREV_MVP", PREV_MVP);

        if (true == _skinning)
        {
            // The skinned renderer is hidden and the frozen copy is shown at the same transform
            // while the capture runs.
            _renderer.enabled = false;
            _frozenRenderer.enabled = true;

            _frozenTransform.position   = _transform.position;
            _frozenTransform.rotation   = _transform.rotation;
            _frozenTransform.localScale = _transform.localScale;

            // BakeMesh writes the current skinned pose into the frozen mesh.
            _skinningRenderer.BakeMesh (_frozenMesh);

            int vertexCount = _frozenMesh.vertexCount;

            // On the first frame the previous vertices equal the current bake, and every tangent
            // starts as (0, 0, 0, 1).
            if (true == _firstTime)
            {
                _prevVertices = _frozenMesh.vertices;
                _prevVerticesAsTangets = new Vector4 [vertexCount];
                Vector4 tmp = new Vector4 (0f, 0f, 0f, 1f);
                for (int i = 0; i < vertexCount; i++)
                {
                    _prevVerticesAsTangets [i] = tmp;
                }
            }

            // Copies the previous positions into the tangents' xyz; w keeps the 1 set when the
            // array was built.
            for (int i = 0; i < vertexCount; i++)
            {
                CopyVertex (ref _prevVerticesAsTangets [i], ref _prevVertices [i]);
            }

            _frozenMesh.tangents = _prevVerticesAsTangets;
        }
        else
        {
            // Keeps the whole material array so PostMotionRender can restore every submesh
            // material after the single capture material replaces them.
            _oldMaterials = _renderer.sharedMaterials;
            _renderer.sharedMaterial = _velocityCaptureMaterial;
        }
        _firstTime = false;
    }

    public void PostMotionRender ()
    {
        // Stores this frame's matrix, and for skinned meshes its baked vertices, as the previous
        // state for the next PreMotionRender.
        _prevM = _transform.localToWorldMatrix;
        if (true == _skinning)
        {
            _prevVertices = _frozenMesh.vertices;
            _renderer.enabled = true;
            _frozenRenderer.enabled = false;
        }
        else
        {
            _renderer.sharedMaterials = _oldMaterials;
        }
    }

    /// <summary>
    /// dst.w is left untouched.
    /// </summary>
    private void CopyVertex (ref Vector4 dst, ref Vector3 src)
    {
        dst.x = src.x;
        dst.y = src.y;
        dst.z = src.z;
    }
}
