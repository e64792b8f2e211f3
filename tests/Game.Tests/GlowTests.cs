/*
 * Checks the glow renderers and mesh helpers through the engine fixture. Static glows are merged
 * into one shared object named after the type. Its mesh holds 16 vertices and 54 triangle indices
 * per enabled glow, placed in world space from each glow's transform and updated when a glow
 * changes, moves or is toggled. A dynamic glow keeps its own mesh object, and its material gets
 * colours and camera matrices. MeshFilterUtils groups objects, builds atlases and merges meshes,
 * and an occlusion shadow follows its occluders and samples light probes.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GlowTests : EngineTest
{
    /// <summary>
    /// Looks the shared object up by name on every call, because it is destroyed once no static
    /// glow is enabled.
    /// </summary>
    static Mesh Batched()
    {
        return GameObject.Find("Batched [StaticVolumetricGlow]").GetComponent<MeshFilter>().sharedMesh;
    }

    [Fact]
    public void StaticGlowsShareOneMeshThatFollowsTheirTransforms()
    {
        StaticVolumetricGlow first = Add<StaticVolumetricGlow>("First");
        var second = new GameObject("Second");
        second.transform.position = new Vector3(10, 0, 0);
        second.transform.localScale = new Vector3(2, 1, 4);
        StaticVolumetricGlow glow = second.AddComponent<StaticVolumetricGlow>();

        Mesh mesh = Batched();
        Assert.Equal(32, mesh.vertexCount);
        Assert.Equal(108, mesh.triangles.Length);
        // The second glow's indices start at position 54, and its vertex numbers are offset by the
        // first glow's 16 vertices.
        Assert.Equal(16 + 4, mesh.triangles[54]);
        // Vertices are stored in world space. The corners at ±0.5 are scaled by (2,1,4) and moved
        // to x 10, giving (9,0,-2) to (11,0,2).
        Assert.Equal(new Vector3(9, 0, -2), mesh.vertices[16]);
        Assert.Equal(new Vector3(11, 0, 2), mesh.vertices[16 + 10]);

        // The colour change reaches the shared mesh without a frame: vertex 5 of the glow takes
        // the inner colour, while vertex 0 stays transparent white.
        glow.innerColor = Color.red;
        Assert.Equal(Color.red, mesh.colors[16 + 5]);
        Assert.Equal(new Color(1, 1, 1, 0), mesh.colors[16]);
        // The move is picked up after a frame, shifting vertex 16 by the same 10 units.
        second.transform.position = new Vector3(20, 0, 0);
        Player.Frame();
        Assert.Equal(new Vector3(19, 0, -2), Batched().vertices[16]);

        // Disabling the first glow drops its 54 indices and renumbers the second glow's indices
        // from zero. Re-enabling it restores both glows, and disabling both removes the shared
        // object.
        first.enabled = false;
        Assert.Equal(54, Batched().triangles.Length);
        Assert.Equal(16, Batched().triangles[0] - 4);
        first.enabled = true;
        Assert.Equal(108, Batched().triangles.Length);
        first.enabled = false;
        glow.enabled = false;
        Assert.Null(GameObject.Find("Batched [StaticVolumetricGlow]"));
    }

    [Fact]
    public void DynamicGlowRebuildsItsOwnMeshAndHelperSetsTheMatrices()
    {
        // The camera provides the inverse view-projection matrix that is written into the glow
        // material.
        var camera = new GameObject("Camera").AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);
        DynamicVolumetricGlow glow = Add<DynamicVolumetricGlow>("Glow");
        glow.innerColor = Color.green;
        // One frame creates the separate object named after the glow. It holds one glow's 16
        // vertices and 54 indices, with the colour passed as a material property and the
        // dynamic-colour keyword on.
        Player.Frame();
        GameObject meshObject = GameObject.Find("Glow [DynamicVolumetricGlow]");
        Mesh mesh = meshObject.GetComponent<MeshFilter>().sharedMesh;
        Material material = meshObject.renderer.sharedMaterial;

        Assert.Equal(16, mesh.vertexCount);
        Assert.Equal(54, mesh.triangles.Length);
        Assert.Equal(Color.green, material.GetColor("_InnerColor"));
        Assert.True(material.IsKeywordEnabled("DYNAMIC_COLORS_ON"));
        Assert.Equal(camera.cameraToWorldMatrix * GL.GetGPUProjectionMatrix(camera.projectionMatrix, false).inverse, material.GetMatrix("UNITY_MATRIX_I_VP"));

        // Vertices sit at ±0.5 around the glow's position (0,3,0). glowSize is not applied to them
        // but is carried in the tangent w, and the bounds centre follows the glow.
        glow.transform.position = new Vector3(0, 3, 0);
        glow.glowSize = 2f;
        Player.Frame();
        Assert.Equal(new Vector3(-0.5f, 3, -0.5f), mesh.vertices[0]);
        Assert.Equal(new Vector3(0, 3, 0), mesh.bounds.center);
        Assert.Equal(2f, mesh.tangents[1].w);

        // Disabling the glow and running a frame removes its mesh object.
        glow.enabled = false;
        Player.Frame();
        Assert.Null(GameObject.Find("Glow [DynamicVolumetricGlow]"));
    }

    /// <summary>
    /// Builds a one-triangle object with both UV sets and a lightmap scale of 0.5 and offset of
    /// (0.25,0), so that the remapping of uv2 can be traced after combining.
    /// </summary>
    static GameObject Quad(string name, Material material, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        var mesh = new Mesh();
        mesh.vertices = new[] { Vector3.zero, Vector3.right, Vector3.up };
        mesh.uv = new[] { Vector2.zero, Vector2.right, Vector2.one };
        mesh.uv2 = new[] { Vector2.zero, Vector2.one, Vector2.one };
        mesh.triangles = new[] { 0, 1, 2 };
        go.AddComponent<MeshFilter>().sharedMesh = mesh;
        MeshRenderer renderer = go.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = material;
        renderer.lightmapTilingOffset = new Vector4(0.5f, 0.5f, 0.25f, 0f);
        return go;
    }

    [Fact]
    public void MeshFilterUtilsGroupsAtlasesAndCombinesMeshes()
    {
        // Two Diffuse materials with 64- and 32-pixel textures and one Glass material give three
        // material groups and a two-object Diffuse group. The atlas of the two textures is 128
        // wide.
        var brick = new Material(Shader.Find("Diffuse")) { name = "Brick", mainTexture = new Texture2D(64, 64) { name = "brick" } };
        var stone = new Material(Shader.Find("Diffuse")) { name = "Stone", mainTexture = new Texture2D(32, 32) { name = "stone" } };
        var glass = new Material(Shader.Find("Glass")) { name = "Glass" };
        var a = Quad("A", brick, Vector3.zero);
        var b = Quad("B", stone, new Vector3(5, 0, 0));
        var c = Quad("C", glass, Vector3.zero);
        var all = new List<GameObject> { a, b, c };

        Assert.Equal(3, MeshFilterUtils.GroupObjectsBasedOnMaterial(all).Count);
        Assert.Equal(new List<GameObject> { a, b }, MeshFilterUtils.GroupObjectsBasedOnShader(all)["Diffuse"]);
        Texture2D atlas = MeshFilterUtils.GetCombinedTextureByName("_MainTex", new List<GameObject> { a, b });
        Assert.Equal(128, atlas.width);

        b.transform.rotation = Quaternion.Euler(90, 0, 0);
        b.GetComponent<MeshFilter>().sharedMesh.tangents = new[] { new Vector4(0, 1, 0, -1), new Vector4(0, 1, 0, -1), new Vector4(0, 1, 0, -1) };
        // The combined object gets lightmap index 3. Vertices are merged in list order, so B's
        // three vertices follow A's at positions 3 to 5. B's local (1,0,0), rotated about x and
        // moved to x 5, lands at (6,0,0).
        GameObject combined = MeshFilterUtils.CombineMeshFilters(3, new List<GameObject> { a, b }, true, null, true);
        Mesh mesh = combined.GetComponent<MeshFilter>().mesh;
        Assert.Equal(6, mesh.vertexCount);
        Assert.Equal(new Vector3(6, 0, 0), mesh.vertices[4]);
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, mesh.triangles);
        // A's uv (1,1) is remapped into the atlas as (0.5,0.5). Its uv2 (1,1) goes through the
        // lightmap scale and offset: 1·0.5+0.25 = 0.75 and 1·0.5+0 = 0.5.
        Assert.Equal(new Vector2(0.5f, 0.5f), mesh.uv[2]);
        Assert.Equal(new Vector2(0.75f, 0.5f), mesh.uv2[1]);
        Assert.Equal(Vector3.forward, mesh.normals[0]);
        Assert.True(new Vector4(0, 0, 1, -1) == mesh.tangents[0]);
        // The result carries the lightmap index, a material using the atlas and a collider on the
        // merged mesh. The brick material keeps its own texture, and both source objects are
        // deactivated.
        Assert.Equal(3, combined.renderer.lightmapIndex);
        Assert.Equal(128, combined.renderer.material.mainTexture.width);
        Assert.Equal("brick", brick.mainTexture.name);
        Assert.Equal(6, combined.GetComponent<MeshCollider>().sharedMesh.vertexCount);
        Assert.False(a.activeSelf || b.activeSelf);
    }

    [Fact]
    public void OcclusionShadowFollowsItsOccludersAndSamplesLightProbes()
    {
        var ground = new GameObject("Ground");
        ground.layer = Const.LayerObstacles;
        ground.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
        var shadow = new GameObject("Shadow");
        shadow.AddComponent<MeshRenderer>();
        OcclusionController occlusion = shadow.AddComponent<OcclusionController>();
        var left = new GameObject("Left").transform;
        left.position = new Vector3(2, 2, 0);
        var right = new GameObject("Right").transform;
        right.position = new Vector3(4, 4, 0);
        // Two probes of 27 floats each, so index 27 is the first value of the second probe.
        var coefficients = new float[54];
        coefficients[0] = coefficients[27] = 1f;
        coefficients[6 * 3] = 2f;
        LightmapSettings.lightProbes = new LightProbes { positions = new[] { new Vector3(0, 0, -5), new Vector3(0, 0, 5) }, coefficients = coefficients };
        try
        {
            // Adaptive mode places the shadow under the occluders' midpoint x 3, on the top of the
            // one-unit ground box at y 0.5, raised by ShadowAltitude.
            occlusion.AddOccluder(left, 0.5f);
            occlusion.AddOccluder(right, 1f);
            occlusion.SetAdaptiveMode(true);
            Player.Frame();

            Near(new Vector3(3, 0.5f + OcclusionController.ShadowAltitude, 0), shadow.transform.position);
            Material material = shadow.renderer.material;
            Vector4 first = material.GetVector("_Occluder1");
            // x and y are the occluder's offset from the shadow, 2−3 and 2−(0.5+ShadowAltitude). w
            // holds the value passed to AddOccluder.
            Near(new Vector3(-1, 1.5f - OcclusionController.ShadowAltitude, 0.5f), first);
            Assert.Equal(0.5f, first.w);
            Assert.Equal(1f, material.GetVector("_Occluder2").w);
            Assert.Equal(0.282095f - 0.315392f, material.GetColor("_Ambient").r, 4);

            // After Cleanup the material keeps its last occluder vector, even after an occluder
            // moves and a frame runs.
            occlusion.Cleanup();
            left.position = new Vector3(-1, 8, 0);
            Player.Frame();
            Assert.Equal(first, material.GetVector("_Occluder1"));

            // Destroying an occluder that has been added again makes the controller destroy itself
            // within two frames.
            occlusion.AddOccluder(left, 0.5f);
            Object.Destroy(left.gameObject);
            Player.Run(2);
            Assert.True(occlusion == null);
        }
        finally
        {
            // Light probes are a global setting, so they are cleared even when an assertion fails
            // and do not carry over into other tests.
            LightmapSettings.lightProbes = null;
        }
    }
}
