/*
 * Base for popups that builds a shared back panel and close button when activated and keeps the
 * two background sprites sized together.
 */
using UnityEngine;

public class BasePopup : NUIPopup
{
    protected UIBaseButton _closeButton;

    protected UIPanel mBackPanel;
    protected UISprite _background;
    protected UISprite mInnerFill;

    public bool closeButtonEnabled
    {
        get { return _closeButton.gameObject.activeSelf; }
        set { _closeButton.gameObject.SetActive(value); }
    }

    public void SetCloseButtonAction(System.Action onClick)
    {
        // Adds to onClick; OnActivate assigns onClick anew, so actions added before activation are
        // lost.
        _closeButton.onClick += onClick;
    }

    private float _width;
    private float _height;

    public float width
    {
        get { return _width; }
        set { SetSize(value, height); }
    }

    public float height
    {
        get { return _height; }
        set { SetSize(width, value); }
    }

    /// <summary>
    /// The inner fill is inset from the outline, e.g. the default 1100 by 800 gives 1075 by 760.
    /// </summary>
    public virtual void SetSize(float width, float height)
    {
        _width = width;
        _height = height;
        UIUtil.SetSize(_background, width, height);
        UIUtil.SetSize(mInnerFill, width - 25, height - 40);
    }

	protected override void OnActivate()
	{
	    CheckPanelExists();
        mBackPanel = this.AttachPrefab<UIPanel>("PopupBack", transform);
        // Both sprites must be found before SetSize, which resizes them.
        _background = Util.FindChildInHierarchy(mBackPanel, "Outline").GetComponent<UISprite>();
        mInnerFill = Util.FindChildInHierarchy( mBackPanel, "InnerFill").GetComponent<UISprite>();

        SetSize(1100, 800);
        _closeButton = this.AttachPrefab<UIBaseButton>("CloseButton", transform);
        SetZOrder(_closeButton, -1);
        LayoutAbsolute(_closeButton, UIAnchorCustom.Side.TopRight, -60, -50, _background);
        _closeButton.onClick = Close;
		base.OnActivate();
	}
}
