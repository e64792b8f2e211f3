/*
 * Keeps a hidden mesh renderer in step with this object's transform so that it draws a glow volume
 * around a quad in the transform's local right/forward plane. OnEnable creates a hidden object, a
 * material and a 16-vertex mesh, and PrepareGlowMesh fills them. OnDisable destroys all three.
 * Each LateUpdate sends changed colors to the material and, when the transform's hasChanged flag
 * is set, rebuilds the vertex data. The property setters and OnValidate raise that same flag, so
 * size and plane changes reach the mesh on the next LateUpdate.
 */
using UnityEngine;

/// <summary>
/// Volumetric glow component for use on a GameObject that is <b>NOT</b> marked as static.
/// </summary>
/// <remarks>
/// This component allows for full-range transform animation and dynamic color animation,
/// but it is slower than <a href="ag-StaticVolumetricGlow.html">StaticVolumetricGlow</a> and cannot batch.
/// </remarks>
[ExecuteInEditMode]
[AddComponentMenu("TALLALOR/Volumetric Glow/Dynamic Volumetric Glow")]
public class DynamicVolumetricGlow : MonoBehaviour
{
  /// <summary>
  /// Each of the four quad corners appears four times in the vertex arrays, so each copy can carry
  /// its own tangent, normal and color.
  /// </summary>
  private const int GLOW_MESH_VERTICES = 16;

  private static readonly string VOLUMETRIC_GLOW_SHADER = "TALLALOR/Volumetric Glow/Volumetric Glow";
  /// <summary>
  /// Indices into the 16 vertices laid out by UpdateGlowMeshTransformAndQuad; the 54 entries form
  /// 18 triangles.
  /// </summary>
  private static readonly int[] GLOW_MESH_TRIANGLES =
  {
    4,  5, 0, 0,  5, 1, 1,  5, 2, 2, 5,  6,
    2,  6, 3, 3,  6, 7, 4,  8, 5, 5, 8,  9,
    5,  9, 6, 6,  9, 10, 6, 10, 7, 7, 10, 11,
    8, 12, 9, 9, 12, 13, 9, 13, 10, 10, 13, 14,
    14, 15, 10, 10, 15, 11
  };
  /// <summary>
  /// Green marks vertices 5, 6, 9 and 10, the same four that StaticVolumetricGlow fills with the
  /// inner color; the red ones match its outer-color slots.
  /// </summary>
  private static readonly Color[] GLOW_MESH_COLORS =
  {
    Color.red, Color.red, Color.red, Color.red,
    Color.red, Color.green, Color.green, Color.red,
    Color.red, Color.green, Color.green, Color.red,
    Color.red, Color.red, Color.red, Color.red,
  };
  /// <summary>
  /// The local axes are renamed so that the glow plane is spanned by right (X) and forward (Y),
  /// with up (Z) as its normal.
  /// </summary>
  private static readonly Vector3 X = Vector3.right;
  private static readonly Vector3 Y = Vector3.forward;
  private static readonly Vector3 Z = Vector3.up;

  [SerializeField]
  private Color m_InnerColor = Color.white;
  [SerializeField]
  private Color m_OuterColor = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
  [SerializeField]
  private float m_GlowSize = 1.0f;
  [SerializeField]
  private bool m_RestrictToGlowPlane = true;

  /// <summary>
  /// The colors last sent to the material; LateUpdate compares against them so that SetColor runs
  /// only when a color has changed.
  /// </summary>
  private Color m_ActualInnerColor;
  private Color m_ActualOuterColor;
  private Transform m_Transform;

  private Matrix4x4 m_GlowMeshModelMatrix = Matrix4x4.identity;
  private Vector3[] m_V;
  private Vector3[] m_N;
  private Vector4[] m_T;
  private Vector2[] m_UV1;
  private Vector2[] m_UV2;

  private Material m_GlowMeshMaterial;
  private Mesh m_GlowMesh;
  private Bounds m_GlowMeshBounds;
  private GameObject m_GlowMeshGameObject;

  /// <summary>
  /// Inner color of the volumetric glow.
  /// </summary>
  public Color innerColor
  {
    get { return m_InnerColor; }
    set { m_InnerColor = value; }
  }

  /// <summary>
  /// Outer color of the volumetric glow.
  /// </summary>
  public Color outerColor
  {
    get { return m_OuterColor; }
    set { m_OuterColor = value; }
  }

  /// <summary>
  /// Volumetric glow range along each axis.
  /// </summary>
  /// <remarks>
  /// Should stay within [0.0; +inf[ range.
  /// </remarks>
  public float glowSize
  {
    get { return m_GlowSize; }
    set
    {
      // Negative sizes clamp to 0. Raising hasChanged makes the next LateUpdate rebuild the mesh
      // with the new size, and it only happens once OnEnable has created the mesh.
      m_GlowSize = Mathf.Max( 0.0f, value );

      if( null != m_GlowMesh ) { m_Transform.hasChanged = true; }
    }
  }

  /// <summary>
  /// Specifies if the volumetric glow effect gets restricted to XY plane of the transform.
  /// </summary>
  public bool restrictToGlowPlane
  {
    get { return m_RestrictToGlowPlane; }
    set
    {
      m_RestrictToGlowPlane = value;

      // Guarded because OnValidate may run before Awake has cached the transform.
      if( null != m_Transform ) { m_Transform.hasChanged = true; }
    }
  }

  private void Awake()
  {
    m_Transform = transform;
  }

  /// <summary>
  /// Sends inspector edits through the setters so that the clamp and the rebuild flag apply to them
  /// too.
  /// </summary>
  private void OnValidate()
  {
    this.glowSize = m_GlowSize;
    this.innerColor = m_InnerColor;
    this.outerColor = m_OuterColor;
    this.restrictToGlowPlane = m_RestrictToGlowPlane;
  }

  private void OnEnable()
  {
    m_V = new Vector3[ GLOW_MESH_VERTICES ];
    m_N = new Vector3[ GLOW_MESH_VERTICES ];
    m_T = new Vector4[ GLOW_MESH_VERTICES ];
    m_UV1 = new Vector2[ GLOW_MESH_VERTICES ];
    m_UV2 = new Vector2[ GLOW_MESH_VERTICES ];

    var name = string.Concat( this.name, " [", this.GetType(), "]" );

    m_GlowMeshGameObject = new GameObject( name, typeof( MeshRenderer ), typeof( MeshFilter ) );
    // HideAndDontSave keeps the helper object out of the hierarchy and the saved scene, so
    // OnDisable has to destroy it explicitly.
    m_GlowMeshGameObject.hideFlags = HideFlags.HideAndDontSave;
    var transform = m_GlowMeshGameObject.transform;
    transform.localPosition = Vector3.zero;
    transform.localRotation = Quaternion.identity;
    transform.localScale = Vector3.one;

    // create and setup the volumetric glow material
    m_GlowMeshMaterial = new Material( Shader.Find( VOLUMETRIC_GLOW_SHADER ) );
    m_GlowMeshMaterial.name = name;
    m_GlowMeshMaterial.hideFlags = HideFlags.HideAndDontSave;
    // The keyword is set on this per-object material; the actual colors arrive through _InnerColor
    // and _OuterColor, which PrepareGlowMesh and LateUpdate set.
    m_GlowMeshMaterial.EnableKeyword( "DYNAMIC_COLORS_ON" );

    // create and setup the volumetric glow mesh
    m_GlowMesh = new Mesh();
    m_GlowMesh.name = name;
    m_GlowMesh.hideFlags = HideFlags.HideAndDontSave;

    // connect material and mesh to an object
    m_GlowMeshGameObject.renderer.sharedMaterial = m_GlowMeshMaterial;
    m_GlowMeshGameObject.GetComponent<MeshFilter>().sharedMesh = m_GlowMesh;

    // pass the inverse view-projection matrix to the material before rendering
    m_GlowMeshGameObject.AddComponent<VolumetricGlowHelper>().glowMeshMaterial = m_GlowMeshMaterial;

    // Cleared before the first build so that LateUpdate does not rebuild the same mesh again on
    // the first frame.
    m_Transform.hasChanged = false;

    PrepareGlowMesh();
  }

  private void OnDisable()
  {
    m_V = null;
    m_N = null;
    m_T = null;
    m_UV1 = null;
    m_UV2 = null;

    if( null != m_GlowMeshGameObject )
    {
      DestroyImmediate( m_GlowMeshGameObject );
      m_GlowMeshGameObject = null;
    }

    if( null != m_GlowMeshMaterial )
    {
      DestroyImmediate( m_GlowMeshMaterial );
      m_GlowMeshMaterial = null;
    }

    if( null != m_GlowMesh )
    {
      DestroyImmediate( m_GlowMesh );
      m_GlowMesh = null;
    }
  }

  private void LateUpdate()
  {
    if( m_ActualInnerColor != m_InnerColor )
    {
      m_ActualInnerColor = m_InnerColor;
      m_GlowMeshMaterial.SetColor( "_InnerColor", m_InnerColor );
    }

    if( m_ActualOuterColor != m_OuterColor )
    {
      m_ActualOuterColor = m_OuterColor;
      m_GlowMeshMaterial.SetColor( "_OuterColor", m_OuterColor );
    }

    if( m_Transform.hasChanged )
    {
      m_Transform.hasChanged = false;
      UpdateGlowMeshTransformAndQuad();
    }
  }

  /// <summary>
  /// Scale is stripped from the model matrix and put back only into the quad's half-extents.
  /// Example: identity rotation at the origin, localScale (2, 1, 4) and glowSize 1. Then s =
  /// diag(0.5, 1, 0.25), x = (1, 0, 0) and y = (0, 0, 2), so the corners run from (-1, 0, -2) to
  /// (1, 0, 2) and the bounds extents are (2, 1, 3). The Y scale never reaches the quad.
  /// </summary>
  private void UpdateGlowMeshTransformAndQuad()
  {
    // extract scaling component
    var localScale = m_Transform.localScale;
    var s = new Matrix4x4();
    s.m00 = 1.0f / localScale.x;
    s.m11 = 1.0f / localScale.y;
    s.m22 = 1.0f / localScale.z;
    s.m33 = 1.0f;

    // construct model transform without scaling component
    m_GlowMeshModelMatrix = m_Transform.localToWorldMatrix * s;

    var p = m_GlowMeshModelMatrix.MultiplyPoint3x4( Vector3.zero );
    var z = m_GlowMeshModelMatrix.MultiplyVector( Z ).normalized;
    var x = localScale.x * 0.5f * m_GlowMeshModelMatrix.MultiplyVector( X );
    var y = localScale.z * 0.5f * m_GlowMeshModelMatrix.MultiplyVector( Y );
    var nx = -x;
    var ny = -y;

    m_GlowMeshBounds.center = p;
    m_GlowMeshBounds.extents = new Vector3( x.x + m_GlowSize, m_GlowSize, y.z + m_GlowSize );

    var P00 = p + nx + ny;  // vertex 00
    var P11 = p + x + ny;   // vertex 01
    var P22 = p + x + y;    // vertex 10
    var P33 = p + nx + y;   // vertex 11

    m_V[ 0 ] = P00;
    m_V[ 1 ] = P00;
    m_V[ 2 ] = P11;
    m_V[ 3 ] = P11;
    m_V[ 4 ] = P00;
    m_V[ 5 ] = P00;
    m_V[ 6 ] = P11;
    m_V[ 7 ] = P11;
    m_V[ 8 ] = P33;
    m_V[ 9 ] = P33;
    m_V[ 10 ] = P22;
    m_V[ 11 ] = P22;
    m_V[ 12 ] = P33;
    m_V[ 13 ] = P33;
    m_V[ 14 ] = P22;
    m_V[ 15 ] = P22;

    x *= 200.0f;
    y *= 200.0f;
    nx *= 200.0f;
    ny *= 200.0f;

    // Edge vertices store one of the four scaled half-edge directions, with the glow size in w.
    // Vertices 5, 6, 9 and 10 are never written and keep the zero tangent they got in OnEnable.
    m_T[ 1 ] = new Vector4( nx.x, nx.y, nx.z, m_GlowSize );
    m_T[ 2 ] = new Vector4( nx.x, nx.y, nx.z, m_GlowSize );

    m_T[ 7 ] = new Vector4( ny.x, ny.y, ny.z, m_GlowSize );
    m_T[ 11 ] = new Vector4( ny.x, ny.y, ny.z, m_GlowSize );

    m_T[ 14 ] = new Vector4( x.x, x.y, x.z, m_GlowSize );
    m_T[ 13 ] = new Vector4( x.x, x.y, x.z, m_GlowSize );

    m_T[ 8 ] = new Vector4( y.x, y.y, y.z, m_GlowSize );
    m_T[ 4 ] = new Vector4( y.x, y.y, y.z, m_GlowSize );

    // Corner copies 0, 3, 12 and 15 reuse a neighbour's tangent and are the only vertices given a
    // normal; all other normals stay zero.
    m_T[ 0 ] = m_T[ 1 ];
    m_N[ 0 ] = y;

    m_T[ 3 ] = m_T[ 7 ];
    m_N[ 3 ] = nx;

    m_T[ 15 ] = m_T[ 14 ];
    m_N[ 15 ] = ny;

    m_T[ 12 ] = m_T[ 8 ];
    m_N[ 12 ] = x;

    // Every vertex carries the normalized up axis split across two UV channels, with the restrict
    // flag as 1 or 0 in the last slot.
    var uv1 = new Vector2( z.x, z.y );
    var uv2 = new Vector2( z.z, m_RestrictToGlowPlane ? 1.0f : 0.0f );

    for( var i = 0; i < GLOW_MESH_VERTICES; i++ )
    {
      m_UV1[ i ] = uv1;
      m_UV2[ i ] = uv2;
    }

    m_GlowMesh.vertices = m_V;
    m_GlowMesh.tangents = m_T;
    m_GlowMesh.normals = m_N;
    m_GlowMesh.uv = m_UV1;
    m_GlowMesh.uv2 = m_UV2;
    m_GlowMesh.normals = m_N;
    m_GlowMesh.colors = GLOW_MESH_COLORS;
    m_GlowMesh.bounds = m_GlowMeshBounds;
  }

  /// <summary>
  /// Vertices are assigned before the triangles so that indices 0 to 15 refer to existing vertices.
  /// The colors are sent to the material and cached, so the first LateUpdate finds nothing changed.
  /// </summary>
  private void PrepareGlowMesh()
  {
    UpdateGlowMeshTransformAndQuad();

    m_ActualInnerColor = m_InnerColor;
    m_GlowMeshMaterial.SetColor( "_InnerColor", m_InnerColor );

    m_ActualOuterColor = m_OuterColor;
    m_GlowMeshMaterial.SetColor( "_OuterColor", m_OuterColor );

    m_GlowMesh.triangles = GLOW_MESH_TRIANGLES;
  }
}
