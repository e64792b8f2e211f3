// Stand-in for the NGUI library's widgets: they keep their colour, alpha, material and texture and
// draw nothing. A widget's size is its transform's local scale, as in NGUI 2. A widget with no material
// set draws with a blank placeholder one (the art is not here).
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
    Transform mTrans;

    public Color color { get; set; } = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }

    public int depth { get; set; }

    public Transform cachedTransform
    {
        get
        {
            if (mTrans == null) mTrans = transform;
            return mTrans;
        }
    }

    Material mMaterial;

    public virtual Material material
    {
        get
        {
            if (mMaterial == null) mMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
            return mMaterial;
        }
        set { mMaterial = value; }
    }

    public virtual Texture mainTexture
    {
        get { return material.mainTexture; }
        set { }
    }
}

public class UISprite : UIWidget
{
    public string spriteName { get; set; }
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline }

    public string text { get; set; } = string.Empty;
    public int lineWidth { get; set; }
    public Effect effectStyle { get; set; }
    public Color effectColor { get; set; } = Color.black;
    public Vector2 effectDistance { get; set; } = Vector2.one;
}

public class UITexture : UIWidget
{
    Texture mTexture;

    public override Texture mainTexture
    {
        get { return mTexture != null ? mTexture : base.mainTexture; }
        set { mTexture = value; }
    }
}
