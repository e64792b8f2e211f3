using UnityEngine;

/// <summary>
/// Points the materials of objects made from bundles at the game's own shaders of the same name.
/// </summary>
public class HdShaderManager : Singleton<HdShaderManager>
{
    /// <summary>
    /// Applies the shaders to every renderer of the object and its children, inactive ones too.
    /// </summary>
    public void ApplyShaders_r(GameObject go)
    {
        foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
        {
            foreach (Material material in renderer.sharedMaterials)
            {
                if (material != null && material.shader != null)
                {
                    material.shader = Shader.Find(material.shader.name);
                }
            }
        }
    }
}
