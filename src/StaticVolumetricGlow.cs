using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Volumetric glow component for use on a GameObject that is marked as static.
/// </summary>
/// <remarks>
/// After connecting this component to a GameObject, make sure to mark it as static!
/// All of these volumetric glows get batched into a single shared mesh.
/// </remarks>
[ExecuteInEditMode]
[AddComponentMenu("TALLALOR/Volumetric Glow/Static Volumetric Glow")]
public class StaticVolumetricGlow : MonoBehaviour
{
  private const int GLOW_MESH_VERTICES = 16;

  private static readonly string VOLUMETRIC_GLOW_SHADER = "TALLALOR/Volumetric Glow/Volumetric Glow";
  private static readonly int[] GLOW_MESH_TRIANGLES =
  {
    4,  5, 0, 0,  5, 1, 1,  5, 2, 2, 5,  6,
    2,  6, 3, 3,  6, 7, 4,  8, 5, 5, 8,  9,
    5,  9, 6, 6,  9, 10, 6, 10, 7, 7, 10, 11,
    8, 12, 9, 9, 12, 13, 9, 13, 10, 10, 13, 14,
    14, 15, 10, 10, 15, 11
  };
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
  /// -1 means the glow is not registered; any other value is its slot in g_GlowMeshEnabled, and its
  /// vertices start at m_Index * 16.
  /// </summary>
  private int m_Index = -1;
  private Transform m_Transform;

  private Matrix4x4 m_GlowMeshModelMatrix = Matrix4x4.identity;
  private static List<Vector3> g_V;
  private static List<Vector3> g_N;
  private static List<Vector4> g_T;
  private static List<Vector2> g_UV1;
  private static List<Vector2> g_UV2;
  private static List<Color> g_C;

  private static Material g_BatchedGlowMeshMaterial;
  private static Mesh g_BatchedGlowMesh;
  private static Bounds g_BatchedGlowMeshBounds;
  private static GameObject g_BatchedGlowMeshGameObject;
  /// <summary>
  /// Counts enabled glows; the shared object, material and mesh exist only while this count is
  /// above zero.
  /// </summary>
  private static int g_GlowMeshCount = 0;
  private static List<StaticVolumetricGlow> g_GlowMeshEnabled = new List<StaticVolumetricGlow>();
  /// <summary>
  /// Freed slots are reused in last-in, first-out order, so the vertex lists never shrink until
  /// every glow is disabled.
  /// </summary>
  private static List<int> g_GlowMeshDisabled = new List<int>();

  /// <summary>
  /// Inner color of the volumetric glow.
  /// </summary>
  public Color innerColor
  {
    get { return m_InnerColor; }
    set
    {
      m_InnerColor = value;

      // Colours here are baked into the shared vertex colours, so they are pushed immediately
      // instead of being polled each frame.
      if( m_Index != -1 ) { UpdateGlowMeshColors(); }
    }
  }

  /// <summary>
  /// Outer color of the volumetric glow.
  /// </summary>
  public Color outerColor
  {
    get { return m_OuterColor; }
    set
    {
      m_OuterColor = value;

      if( m_Index != -1 ) { UpdateGlowMeshColors(); }
    }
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
      m_GlowSize = Mathf.Max( 0.0f, value );

      if( null != m_Transform ) { m_Transform.hasChanged = true; }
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

      if( null != m_Transform ) { m_Transform.hasChanged = true; }
    }
  }

  private void Awake()
  {
    m_Transform = transform;
  }

  private void OnValidate()
  {
    this.glowSize = m_GlowSize;
    this.innerColor = m_InnerColor;
    this.outerColor = m_OuterColor;
    this.restrictToGlowPlane = m_RestrictToGlowPlane;
  }

  private void OnEnable()
  {
    // when there are no enabled glow meshes
    if( 0 == g_GlowMeshCount++ )
    {
      var name = string.Concat( "Batched [", this.GetType(), "]" );

      // create a parent game object for rendering batched glow meshes
      g_BatchedGlowMeshGameObject = new GameObject( name, typeof( MeshRenderer ), typeof( MeshFilter ) );
      g_BatchedGlowMeshGameObject.hideFlags = HideFlags.HideAndDontSave;
      var transform = g_BatchedGlowMeshGameObject.transform;
      transform.localPosition = Vector3.zero;
      transform.localRotation = Quaternion.identity;
      transform.localScale = Vector3.one;

      // create shared material instance that is combatible with all batched glow meshes
      g_BatchedGlowMeshMaterial = new Material( Shader.Find( VOLUMETRIC_GLOW_SHADER ) );
      g_BatchedGlowMeshMaterial.name = name;
      g_BatchedGlowMeshMaterial.hideFlags = HideFlags.HideAndDontSave;

      // create mesh that will contain vertex/index arrays of batched glow meshes
      g_BatchedGlowMesh = new Mesh();
      g_BatchedGlowMesh.name = name;
      g_BatchedGlowMesh.hideFlags = HideFlags.HideAndDontSave;

      // setup renderer and mesh connection to an object, assign compatible material
      g_BatchedGlowMeshGameObject.renderer.sharedMaterial = g_BatchedGlowMeshMaterial;
      g_BatchedGlowMeshGameObject.GetComponent<MeshFilter>().sharedMesh = g_BatchedGlowMesh;

      // pass the inverse view-projection matrix to the material before rendering
      g_BatchedGlowMeshGameObject.AddComponent<VolumetricGlowHelper>().glowMeshMaterial = g_BatchedGlowMeshMaterial;
    }

    // if there are disabled glow meshes
    var lastDisabledIndex = g_GlowMeshDisabled.Count - 1;

    if( lastDisabledIndex >= 0 )
    {
      // recover a free index
      m_Index = g_GlowMeshDisabled[ lastDisabledIndex ];
      g_GlowMeshDisabled.RemoveAt( lastDisabledIndex );
      // A reused slot keeps its stale vertex data until the updates at the end of this method
      // overwrite it.
      g_GlowMeshEnabled[ m_Index ] = this;
    } else
    {
      // allocate new index
      m_Index = g_GlowMeshEnabled.Count;
      g_GlowMeshEnabled.Add( this );

      // increase batched glow menshes enabled capacity
      if( null == g_V )
      {
        g_V = new List<Vector3>( GLOW_MESH_VERTICES );
        g_N = new List<Vector3>( GLOW_MESH_VERTICES );
        g_T = new List<Vector4>( GLOW_MESH_VERTICES );
        g_UV1 = new List<Vector2>( GLOW_MESH_VERTICES );
        g_UV2 = new List<Vector2>( GLOW_MESH_VERTICES );
        g_C = new List<Color>( GLOW_MESH_VERTICES );
      } else
      {
        // The capacity grows by exactly one glow at a time, so adding many glows leads to repeated
        // reallocation.
        g_V.Capacity += GLOW_MESH_VERTICES;
        g_N.Capacity += GLOW_MESH_VERTICES;
        g_T.Capacity += GLOW_MESH_VERTICES;
        g_UV1.Capacity += GLOW_MESH_VERTICES;
        g_UV2.Capacity += GLOW_MESH_VERTICES;
        g_C.Capacity += GLOW_MESH_VERTICES;
      }

      // resize batched glow menshes enabled
      for( var i = 0; i < GLOW_MESH_VERTICES; i++ )
      {
        g_V.Add( new Vector3() );
        g_N.Add( new Vector3() );
        g_T.Add( new Vector4() );
        g_UV1.Add( new Vector2() );
        g_UV2.Add( new Vector2() );
        g_C.Add( new Color() );
      }
    }

    // All three updates run on every enable because a new or reused slot may hold zeroed or stale
    // data.
    m_Transform.hasChanged = false;
    UpdateGlowMeshTransformAndQuad();
    UpdateGlowMeshColors();
    UpdateGlowMeshIndices();
  }

  private void OnDisable()
  {
    // when there are no enabled glow meshes
    if( 0 == (g_GlowMeshCount -= 1 ) )
    {
      // destroy batched menshes enabled
      g_GlowMeshEnabled.Clear();
      g_GlowMeshDisabled.Clear();

      g_V = null;
      g_N = null;
      g_T = null;
      g_UV1 = null;
      g_UV2 = null;
      g_C = null;

      // destroy the parent game object for rendering batched glow meshes
      if( null != g_BatchedGlowMeshGameObject )
      {
        DestroyImmediate( g_BatchedGlowMeshGameObject );
        g_BatchedGlowMeshGameObject = null;
      }

      // destroy shared material instance
      if( null != g_BatchedGlowMeshMaterial )
      {
        DestroyImmediate( g_BatchedGlowMeshMaterial );
        g_BatchedGlowMeshMaterial = null;
      }

      // destroy mesh that contains vertex/index arrays of batched glow menshes
      if( null != g_BatchedGlowMesh )
      {
        DestroyImmediate( g_BatchedGlowMesh );
        g_BatchedGlowMesh = null;
      }
    } else
    {
      // The slot's vertices stay in the lists; leaving them out of the index buffer is what hides
      // this glow.
      g_GlowMeshEnabled[ m_Index ] = null;
      g_GlowMeshDisabled.Add( m_Index );

      // update indices
      if( 0 < g_BatchedGlowMesh.vertexCount ) { UpdateGlowMeshIndices(); }
    }

    m_Index = -1;
  }

  private void LateUpdate()
  {
    if( m_Transform.hasChanged )
    {
      m_Transform.hasChanged = false;
      UpdateGlowMeshTransformAndQuad();
    }
  }

  private void UpdateGlowMeshTransformAndQuad()
  {
    var baseIndex = m_Index * GLOW_MESH_VERTICES;

    // Returns early when the glow is not registered or the lists were already released.
    if( null == g_V || baseIndex >= g_V.Count ) { return; }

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

    var P00 = p + nx + ny;  // vertex 00
    var P11 = p + x + ny;   // vertex 01
    var P22 = p + x + y;    // vertex 10
    var P33 = p + nx + y;   // vertex 11

    g_V[ baseIndex ] = P00;
    g_V[ baseIndex + 1 ] = P00;
    g_V[ baseIndex + 2 ] = P11;
    g_V[ baseIndex + 3 ] = P11;
    g_V[ baseIndex + 4 ] = P00;
    g_V[ baseIndex + 5 ] = P00;
    g_V[ baseIndex + 6 ] = P11;
    g_V[ baseIndex + 7 ] = P11;
    g_V[ baseIndex + 8 ] = P33;
    g_V[ baseIndex + 9 ] = P33;
    g_V[ baseIndex + 10 ] = P22;
    g_V[ baseIndex + 11 ] = P22;
    g_V[ baseIndex + 12 ] = P33;
    g_V[ baseIndex + 13 ] = P33;
    g_V[ baseIndex + 14 ] = P22;
    g_V[ baseIndex + 15 ] = P22;

    x *= 200.0f;
    y *= 200.0f;
    nx *= 200.0f;
    ny *= 200.0f;

    g_T[ baseIndex + 1 ] = new Vector4( nx.x, nx.y, nx.z, m_GlowSize );
    g_T[ baseIndex + 2 ] = new Vector4( nx.x, nx.y, nx.z, m_GlowSize );

    g_T[ baseIndex + 7 ] = new Vector4( ny.x, ny.y, ny.z, m_GlowSize );
    g_T[ baseIndex + 11 ] = new Vector4( ny.x, ny.y, ny.z, m_GlowSize );

    g_T[ baseIndex + 14 ] = new Vector4( x.x, x.y, x.z, m_GlowSize );
    g_T[ baseIndex + 13 ] = new Vector4( x.x, x.y, x.z, m_GlowSize );

    g_T[ baseIndex + 8 ] = new Vector4( y.x, y.y, y.z, m_GlowSize );
    g_T[ baseIndex + 4 ] = new Vector4( y.x, y.y, y.z, m_GlowSize );

    g_T[ baseIndex ] = g_T[ baseIndex + 1 ];
    g_N[ baseIndex ] = y;

    g_T[ baseIndex + 3 ] = g_T[ baseIndex + 7 ];
    g_N[ baseIndex + 3 ] = nx;

    g_T[ baseIndex + 15 ] = g_T[ baseIndex + 14 ];
    g_N[ baseIndex + 15 ] = ny;

    g_T[ baseIndex + 12 ] = g_T[ baseIndex + 8 ];
    g_N[ baseIndex + 12 ] = x;

    var uv1 = new Vector2( z.x, z.y );
    var uv2 = new Vector2( z.z, m_RestrictToGlowPlane ? 1.0f : 0.0f );

    for( var i = 0; i < GLOW_MESH_VERTICES; i++ )
    {
      g_UV1[ baseIndex ] = uv1;
      g_UV2[ baseIndex ] = uv2;
      baseIndex++;
    }

    // The whole shared vertex buffer is re-uploaded whenever any single glow moves, so the cost
    // grows with the total glow count.
    g_BatchedGlowMesh.vertices = g_V.ToArray();
    g_BatchedGlowMesh.tangents = g_T.ToArray();
    g_BatchedGlowMesh.normals = g_N.ToArray();
    g_BatchedGlowMesh.uv = g_UV1.ToArray();
    g_BatchedGlowMesh.uv2 = g_UV2.ToArray();
    g_BatchedGlowMesh.normals = g_N.ToArray();
  }

  private void UpdateGlowMeshColors()
  {
    var baseIndex = m_Index * GLOW_MESH_VERTICES;

    if( null == g_V || baseIndex >= g_V.Count ) { return; }

    // Indices 5, 6, 9 and 10 take the inner colour and all others the outer colour, matching the
    // inner vertices of the triangle list.
    g_C[ baseIndex ] = m_OuterColor;
    g_C[ baseIndex + 1 ] = m_OuterColor;
    g_C[ baseIndex + 2 ] = m_OuterColor;
    g_C[ baseIndex + 3 ] = m_OuterColor;
    g_C[ baseIndex + 4 ] = m_OuterColor;
    g_C[ baseIndex + 5 ] = m_InnerColor;
    g_C[ baseIndex + 6 ] = m_InnerColor;
    g_C[ baseIndex + 7 ] = m_OuterColor;
    g_C[ baseIndex + 8 ] = m_OuterColor;
    g_C[ baseIndex + 9 ] = m_InnerColor;
    g_C[ baseIndex + 10 ] = m_InnerColor;
    g_C[ baseIndex + 11 ] = m_OuterColor;
    g_C[ baseIndex + 12 ] = m_OuterColor;
    g_C[ baseIndex + 13 ] = m_OuterColor;
    g_C[ baseIndex + 14 ] = m_OuterColor;
    g_C[ baseIndex + 15 ] = m_OuterColor;

    g_BatchedGlowMesh.colors = g_C.ToArray();
  }

  private static void UpdateGlowMeshIndices()
  {
    // update batched glow mesh enabled indices
    var glowMeshTriangles = new int[ GLOW_MESH_TRIANGLES.Length * g_GlowMeshCount ];
    var glowMeshTrianglesIndex = 0;

    for( var i = 0; i < g_GlowMeshEnabled.Count; i++ )
    {
      var glowMesh = g_GlowMeshEnabled[ i ];

      if( null != glowMesh )
      {
        // Each glow's triangle list is offset by its own slot; for example, slot 2 uses vertices
        // 32 to 47.
        var offset = glowMesh.m_Index * GLOW_MESH_VERTICES;

        for( var k = 0; k < GLOW_MESH_TRIANGLES.Length; k++ ) { glowMeshTriangles[ glowMeshTrianglesIndex++ ] = offset + GLOW_MESH_TRIANGLES[ k ]; }
      }
    }

    g_BatchedGlowMesh.triangles = glowMeshTriangles;
  }
}
