/*
 * Groups objects by material or shader name, packs their textures into an atlas, and merges their
 * meshes into one world-space mesh on a new GameObject. CombineMeshFilters first sums sizes to
 * presize its lists and, if asked, builds an atlas through GetCombinedTexture. It then copies each
 * mesh's data with vertices moved into world space, indices shifted, UVs remapped into atlas rects
 * and lightmap tiling baked into uv2, and deactivates the source objects. Only the first object's
 * material is used, so the objects passed in need to share one material.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshFilterUtils
{
	public MeshFilterUtils ()
    {

	}

    /// <summary>
    /// Keys on renderer.material.name. On a miss, TryGetValue leaves tempList null, so an empty
    /// list is added before the object is appended; objects keep their input order within each
    /// list.
    /// </summary>
    public static Dictionary<string, List<GameObject>> GroupObjectsBasedOnMaterial(List<GameObject> objectList)
    {
        Dictionary<string, List<GameObject>> dict = new Dictionary<string, List<GameObject>>();

        List<GameObject> tempList;

        for (int i = 0; i < objectList.Count; i++)
        {
            dict.TryGetValue(objectList[i].renderer.material.name, out tempList);
            if (tempList == null)
            {
                dict.Add(objectList[i].renderer.material.name, new List<GameObject>());
            }
            dict[objectList[i].renderer.material.name].Add(objectList[i]);
        }
        return dict;
    }

    /// <summary>
    /// Same as the material grouping, but keyed by shader name, so objects with different materials
    /// that share a shader land in one list.
    /// </summary>
    public static Dictionary<string, List<GameObject>> GroupObjectsBasedOnShader(List<GameObject> objectList)
    {
        Dictionary<string, List<GameObject>> dict = new Dictionary<string, List<GameObject>>();

        List<GameObject> tempList;

        for (int i = 0; i < objectList.Count; i++)
        {
            dict.TryGetValue(objectList[i].renderer.material.shader.name, out tempList);
            if (tempList == null)
            {
                dict.Add(objectList[i].renderer.material.shader.name, new List<GameObject>());
            }
            dict[objectList[i].renderer.material.shader.name].Add(objectList[i]);
        }
        return dict;
    }

    /// <summary>
    /// Needs a non-empty list. Collects the distinct non-null textures under the given shader
    /// property and packs them with 1 pixel padding into an atlas of at most 1024 pixels; the
    /// packing rects are not returned.
    /// </summary>
    public static Texture2D GetCombinedTextureByName(string texturePropertyNameInShader, List<GameObject> objectList)
    {
        Texture2D atlas = new Texture2D(1, 1, TextureFormat.ARGB32, false);
        List<Texture2D> output = new List<Texture2D>();
        Texture texture = objectList[0].renderer.material.GetTexture(texturePropertyNameInShader);
        if (texture != null)
        {
            output.Add(texture as Texture2D);
        }
        for (int i = 0; i < objectList.Count; i++)
        {
            texture = objectList[i].renderer.material.GetTexture(texturePropertyNameInShader);
            if (texture != null && !output.Contains(texture as Texture2D))
            {
                output.Add(texture as Texture2D);
            }
        }
        atlas.PackTextures(output.ToArray(), 1, 1024);
        return atlas;
    }

    /// <summary>
    /// Packs the main textures with no padding. The rects come back in the same order as output, so
    /// rects[k] belongs to output[k], which CombineMeshFilters relies on. Textures are deduplicated
    /// by reference: textures A, B, A give output [A, B] and two rects.
    /// </summary>
    public static Rect[] GetCombinedTexture(List<GameObject> objectList, ref List<Texture2D> output, ref Texture2D atlas)
    {
        output.Add(objectList[0].renderer.material.mainTexture as Texture2D);
        for (int i = 1; i < objectList.Count; i++)
        {
            Texture2D temp = (Texture2D)objectList[i].renderer.material.mainTexture;
            if (!output.Contains(temp))
            {
                output.Add(temp);
            }
        }
        return atlas.PackTextures(output.ToArray(), 0, 1024);
    }

    /// <summary>
    /// The new object's name is built from the first object's material name and the lightmap index.
    /// A MeshCollider is always added, but it only gets a mesh when addCollider is set.
    /// </summary>
    public static GameObject CombineMeshFilters(int lightMapIndex, List<GameObject> objectList, bool addCollider, Transform rootTransform = null, bool createAtlas = false)
    {
        GameObject combinedObject = new GameObject("CombinedObject_" + objectList[0].renderer.material.name + "_" + lightMapIndex);
        MeshFilter filter = combinedObject.AddComponent<MeshFilter>();
        MeshRenderer renderer = combinedObject.AddComponent<MeshRenderer>();
        MeshCollider collider = combinedObject.AddComponent<MeshCollider>();

        List<Texture2D> atlasInput = null;
        Texture2D atlas= null;
        Rect[] rects= null;

        if (createAtlas)
        {
            atlasInput = new List<Texture2D>();
            atlas = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            rects = GetCombinedTexture(objectList, ref atlasInput, ref atlas);
        }
        if (rootTransform != null)
        {
            // Setting parent keeps the world pose, so the combined object stays at the origin and
            // its world-space vertices render in place.
            combinedObject.transform.parent = rootTransform;
        }
        Mesh mesh = new Mesh();

        // This first pass only sizes the list capacities and skips inactive objects; the lists
        // grow if the second pass adds more.
        int vertextCount=0;
        int indicesCount=0;
        int uvCount=0;
        int uv1Count=0;
        int uv2Count=0;

        for (int i = 0; i < objectList.Count; i++)
        {
            if (objectList[i].activeSelf == false)
            {
                continue;
            }
            MeshFilter tempFilter = objectList[i].GetComponent<MeshFilter>();
            if (tempFilter != null && tempFilter.mesh != null)
            {
                vertextCount += tempFilter.mesh.vertexCount;
                // Only submesh 0 is counted and copied.
                indicesCount += tempFilter.mesh.GetIndices(0).Length;

                uvCount += tempFilter.mesh.uv.Length;
                uv1Count += tempFilter.mesh.uv1.Length;
                uv2Count += tempFilter.mesh.uv2.Length;
            }
        }

        List<Vector3> combinedVertices = new List<Vector3>(vertextCount);
        List<int> combinedIndices = new List<int>(indicesCount);
        List<Vector3> combinedNormals = new List<Vector3>(vertextCount);
        List<Vector4> combinedTangents = new List<Vector4>(vertextCount);
        List<Vector2> combinedUV = new List<Vector2>(uvCount);
        List<Vector2> combinedUV1 = new List<Vector2>(uv1Count);
        List<Vector2> combinedUV2 = new List<Vector2>(uv2Count);
        // Shifts each mesh's indices past the vertices already added. If the first mesh has 4
        // vertices, the second mesh's index 0 becomes 4.
        int indexOffset=0;
        // Ends up as submesh 0's topology from the last mesh processed and is used for every
        // index, so the inputs need to share one topology.
        MeshTopology topology = MeshTopology.Points;
        for (int i = 0; i < objectList.Count; i++)
        {
            MeshFilter filterObject = objectList[i].GetComponent<MeshFilter>();
            if (filterObject != null && filterObject.mesh != null)
            {
                topology = filterObject.mesh.GetTopology(0);
                for (int j = 0; j < filterObject.mesh.vertices.Length; j++)
                {
                    // TransformPoint bakes each object's position, rotation and scale into the
                    // vertex.
                    Vector3 temp = objectList[i].transform.TransformPoint(filterObject.mesh.vertices[j]);
                    combinedVertices.Add(temp);
                }

                for (int j = 0; j < filterObject.mesh.GetIndices(0).Length; j++)
                {
                    combinedIndices.Add( filterObject.mesh.GetIndices(0)[j] + indexOffset);
                }
                indexOffset += filterObject.mesh.vertices.Length;

                // Normals are copied unrotated; RecalculateNormals later replaces them from the
                // merged geometry.
                for (int j = 0; j < filterObject.mesh.normals.Length; j++)
                {
                    combinedNormals.Add( filterObject.mesh.normals[j]);
                }

                // Tangents turn with the object into world space, as its vertices do; w keeps the
                // binormal sign.
                for (int j = 0; j < filterObject.mesh.tangents.Length; j++)
                {
                    Vector4 tangent = objectList[i].transform.TransformDirection(filterObject.mesh.tangents[j]);
                    tangent.w = filterObject.mesh.tangents[j].w;
                    combinedTangents.Add( tangent);
                }
                // Finds this object's main texture in the atlas input by texture name. If there is
                // no atlas or no match, index stays -1 and the UVs are copied unchanged.
                int index = -1;
                if (createAtlas)
                {
                    for (int j = 0; j < atlasInput.Count; j++)
                    {
                        if (filterObject.gameObject.renderer.material.mainTexture.name == atlasInput[j].name)
                        {
                            index = j;
                            break;
                        }
                    }
                }

                for (int j = 0; j < filterObject.mesh.uv.Length; j++)
                {
                    Vector2 temp = new Vector2(filterObject.mesh.uv[j].x, filterObject.mesh.uv[j].y);

                    if (index > -1)
                    {
                        // Maps the UV into this texture's atlas rect. With rect (0.5, 0, 0.5,
                        // 0.5), UV (0.2, 0.4) becomes (0.6, 0.2).
                        Rect rect = rects[index];
                        float offsetX = rect.x;
                        float offsetY = rect.y;
                        temp.x = offsetX + filterObject.mesh.uv[j].x * rect.width;
                        temp.y = offsetY + filterObject.mesh.uv[j].y * rect.height;
                    }
                    combinedUV.Add(temp);
                }

                for (int j = 0; j < filterObject.mesh.uv1.Length; j++)
                {
                    combinedUV1.Add( filterObject.mesh.uv1[j]);
                }

                Vector2[] uvs2 = filterObject.mesh.uv2;

                // The xy components are scale and zw is offset. Baking them into uv2 lets the
                // merged renderer use an identity tiling. With scale 0.5 and offset (0.25, 0), uv2
                // (1, 1) becomes (0.75, 0.5).
                Vector4 tilingOffset = filterObject.gameObject.renderer.lightmapTilingOffset;
                Vector2 scale = new Vector2(tilingOffset.x, tilingOffset.y);
                Vector2 offset = new Vector2(tilingOffset.z, tilingOffset.w);
                for (int j = 0; j < uvs2.Length; j++)
                {
                    Vector2 temp = offset + new Vector2(scale.x * uvs2[j].x, scale.y * uvs2[j].y);
                    combinedUV2.Add( temp);
                }
            }
            // Every listed object is hidden here, including those without a mesh.
            objectList[i].SetActive(false);

        }

        // Vertices are set before SetIndices, because indices are checked against the vertex
        // count.
        mesh.vertices = combinedVertices.ToArray();
        mesh.normals = combinedNormals.ToArray();
        mesh.tangents = combinedTangents.ToArray();
        mesh.uv = combinedUV.ToArray();
        mesh.uv1 = combinedUV1.ToArray();
        mesh.uv2 = combinedUV2.ToArray();
        mesh.SetIndices(combinedIndices.ToArray(), topology, 0);
        filter.mesh = mesh;
        if (addCollider)
        {
            // The collider gets its own mesh with positions and indices only.
            Mesh collidermesh = new Mesh();
            collidermesh.vertices = combinedVertices.ToArray();
            collidermesh.SetIndices(combinedIndices.ToArray(), topology, 0);
            collidermesh.RecalculateBounds();
            collider.sharedMesh = collidermesh;
        }
        // Uses the first object's shared material. Reading renderer.material on the next line
        // works on this renderer's own material instance, so the atlas does not change the shared
        // asset.
        renderer.material = objectList[0].GetComponent<Renderer>().sharedMaterial;
        if (createAtlas)
        {
            renderer.material.mainTexture = atlas;
        }
        renderer.lightmapIndex = lightMapIndex;
        // The identity tiling matches the tiling already baked into uv2.
        renderer.lightmapTilingOffset = new Vector4(1f, 1f, 0f, 0f);
        filter.mesh.RecalculateNormals();
        filter.mesh.RecalculateBounds();
        return combinedObject;
    }

}
