/*
 * Replaces a UITexture's material with a given or cached one and restores the earlier material on
 * release. The overloads that take a name or a cache flag resolve the material against the
 * texture's main texture. They then pass it to the overload that records the old material and
 * assigns the new one.
 */
using UnityEngine;

public class NUIChangeShaderTexture : NUIChangeShader
{
    private Material _prevMaterial;
    private UITexture _uiTexture;

    public NUIChangeShaderTexture Init(UITexture uiTexture, string materialName) {
        return Init(uiTexture, GetOrCreateMaterial(materialName, uiTexture.mainTexture));
    }

    public NUIChangeShaderTexture Init(UITexture uiTexture, Material material, bool useCache) {
        return Init(uiTexture, useCache ? GetOrCreateMaterial(material, uiTexture.mainTexture) : material);
    }

    public NUIChangeShaderTexture Init(UITexture uiTexture, Material material_)
    {
        _uiTexture = uiTexture;
        this.material = material_;
        // Read before the assignment below; calling Init twice on one component records the first
        // replacement as the previous material.
        _prevMaterial = _uiTexture.material;
        _uiTexture.material = material;
        return this;
    }

    protected override void Release()
    {
        // Skips the restore when the texture component is gone, yet still lets the base class
        // release.
        if (_uiTexture != null) {
            _uiTexture.material = _prevMaterial;
        }
        base.Release();
    }
}
