/*
 * Makes a custom label render with another material by setting its override material, and clears
 * the override on release. The overloads that take a name or a cache flag resolve the material
 * against the label's main texture. They then pass it to the overload that applies it.
 */
using UnityEngine;

public class NUIChangeShaderLabel : NUIChangeShader
{
    private UILabelCustom _label;

    public NUIChangeShaderLabel Init(UILabelCustom label, string materialName) {
        return Init(label, GetOrCreateMaterial(materialName, label.mainTexture));
    }

    public NUIChangeShaderLabel Init(UILabelCustom label, Material material, bool useCache) {
        return Init(label, useCache ? GetOrCreateMaterial(material, label.mainTexture) : material);
    }

    public NUIChangeShaderLabel Init(UILabelCustom label, Material material_)
    {
        _label = label;
        this.material = material_;
        // No previous material is stored, so Release sets the override to null instead of
        // restoring an earlier one.
        _label.overrideMaterial = material_;
        return this;
    }

    protected override void Release()
    {
        if (_label != null) {
            _label.overrideMaterial = null;
        }
        base.Release();
    }

}
