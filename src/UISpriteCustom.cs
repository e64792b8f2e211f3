using UnityEngine;

/// <summary>
/// A sprite that can be drawn for a while with another material, leaving its own untouched.
/// </summary>
public class UISpriteCustom : UISprite
{
    public Material overrideMaterial { get; set; }
}
