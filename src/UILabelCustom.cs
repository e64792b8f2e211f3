using UnityEngine;

/// <summary>
/// A label that can be drawn for a while with another material, leaving its own untouched.
/// </summary>
public class UILabelCustom : UILabel
{
    public Material overrideMaterial { get; set; }
}
