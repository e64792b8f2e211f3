using UnityEngine;

/// <summary>
/// Puts a store item's picture on a texture widget once it is loaded; until then the widget keeps
/// what it shows.
/// </summary>
public class ItemTextureDownload : MonoBehaviour
{
    public void Init(UITexture target, BaseShopItem item)
    {
        Texture texture = Resources.Load(item.imageTexturePath) as Texture;
        if (texture != null)
        {
            target.mainTexture = texture;
        }
    }
}
