/*
 * Drives a bottom menu whose back panel sits either at rest or raised by ExpandedY, and whose two
 * grid sprites draw with a distortion material. Awake finds the four sprites by child path and
 * trims their widths by one pixel. Start then swaps the grid shader. PlayAppear either slides the
 * whole menu in or moves only the back panel between its two heights, keeping the current height
 * state in _expanded.
 */
using Interpolators;
using UnityEngine;

public class HomeBottomMenu : NUIElement
{
    const float ExpandedY = 200;

    UISprite _backLeft;
    UISprite _backRight;
    UISprite _gridLeft;
    UISprite _gridRight;

    GameObject _back;

    public Material distortionMaterial;

    /// <summary>
    /// True while the back panel is at ExpandedY; PlayAppear compares the requested state against
    /// this to choose its animation.
    /// </summary>
    bool _expanded;

    public static HomeBottomMenu Create() {
        return Create<HomeBottomMenu>();
    }

    void Awake() {
        GetComponent(ref _backLeft, "Back/Left");
        GetComponent(ref _backRight, "Back/Right");
        GetComponent(ref _gridLeft, "Grid/Left");
        GetComponent(ref _gridRight, "Grid/Right");

        // The back panel is the shared parent of both back sprites, so moving it moves both halves
        // together.
        _back = _backLeft.cachedTransform.parent.gameObject;

        UIUtil.FixSpriteBleedingByMakingWidthSmallerOnOnePixel(_backLeft);
        UIUtil.FixSpriteBleedingByMakingWidthSmallerOnOnePixel(_backRight);
        UIUtil.FixSpriteBleedingByMakingWidthSmallerOnOnePixel(_gridLeft);
        UIUtil.FixSpriteBleedingByMakingWidthSmallerOnOnePixel(_gridRight);    }

    void Start()
    {
        NUIChangeShader.Apply(_gridLeft, distortionMaterial);
        NUIChangeShader.Apply(_gridRight, distortionMaterial);
    }

    public void PlayAppear(bool expanded) {
        PlayAppear(expanded, 0.7f);
    }

    public void PlayAppear(bool expanded, float duration) {
        Vector3 pos = new Vector3(0, expanded ? ExpandedY : 0, 0);

        UIAnimation anim;

        // When the state does not change, the back snaps to its target height and the whole menu
        // gets a move animation set up with a -500 offset on the vertical axis.
        if (_expanded == expanded) {
            _back.transform.localPosition = pos;

            anim = gameObject.AddComponent<UIAnimationMoveHere>().Setup(0, -500, 0, duration, EasingType.QuinticOut);
        } else {
            // On a state change only the back panel animates, from wherever it is now to the new
            // height.
            anim = _back.AddComponent<UIAnimationMoveAbsolute>().Setup(_back.transform.localPosition, pos, 0.2f, duration, EasingType.QuinticOut);
        }

        _expanded = expanded;

        anim.Play();
    }
}
