/*
 * Exercises the NUI widgets by building them from plain game objects or the CloseButton prefab,
 * sending input through UICamera.Notify and stepping the engine with Player.Run before checking
 * alpha, scale, material and layout values. The constructor's Main gives tests the fader and
 * colour table through its Nui. Several tests set a component's fields while its object is
 * inactive and activate it only afterwards, so its setup sees them. Many checks hold exact numbers
 * derived from sizes set in the test, such as bar widths and tiled texture scale.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UiTests : EngineTest
{
    readonly Main mMain;

    public UiTests()
    {
        // Each test gets a fresh Main run for four steps; later tests reach the fader and colours
        // through mMain.Nui.
        mMain = Add<Main>("Main");
        Player.Run(4);
    }

    /// <summary>
    /// Creates a named child under parent; the tests use local scale as a widget's size, for
    /// example 100 by 80 for a back sprite.
    /// </summary>
    static T Child<T>(GameObject parent, string name, Vector3 scale) where T : Component
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localScale = scale;
        return go.AddComponent<T>();
    }

    static UISimpleButton CloseButton()
    {
        // Instantiates the CloseButton prefab from Resources and returns its UISimpleButton.
        return ((GameObject)Object.Instantiate(Resources.Load("NUI/CloseButton"))).GetComponent<UISimpleButton>();
    }

    [Fact]
    public void SimpleButtonPressLooksClicksAndDisables()
    {
        UISimpleButton button = CloseButton();
        var sprite = (UISpriteCustom)button.background;
        int clicks = 0;
        button.onClick += () => clicks++;

        // A press swaps in an override material with the SelfLum shader at multiplier 1.5 and
        // starts the label outline tween, whose effect distance grows over the next steps.
        UICamera.Notify(button.gameObject, "OnPress", true);
        Assert.True(button.isPressed);
        Assert.Equal(1.5f, sprite.overrideMaterial.GetFloat("_Multiplier"));
        Assert.Equal("NUI/SelfLum", sprite.overrideMaterial.shader.name);
        Assert.True(TweenLabelOutline.IsRunning(button.textLabel.gameObject));
        Player.Run(6);
        Assert.True(button.textLabel.effectDistance.x > 0f);

        // Release clears the override material; the click then fires onClick once.
        UICamera.Notify(button.gameObject, "OnPress", false);
        UICamera.Notify(button.gameObject, "OnClick", null);
        Assert.Null(sprite.overrideMaterial);
        Assert.Equal(1, clicks);
        Player.Run(15);
        Assert.False(TweenLabelOutline.IsRunning(button.textLabel.gameObject));

        // Disabling scales the stored alpha by 0.33 (0.9 × 0.33 = 0.297), ignores clicks and turns
        // off the collider; enabling again restores 0.9.
        sprite.alpha = 0.9f;
        button.isDisabled = true;
        UICamera.Notify(button.gameObject, "OnClick", null);
        Assert.Equal(1, clicks);
        Assert.Equal(0.297f, sprite.alpha, 4);
        Assert.False(button.boxCollider.enabled);
        button.isDisabled = false;
        Assert.Equal(0.9f, sprite.alpha, 4);
    }

    [Fact]
    public void T5ButtonsGlowDimAndShrinkWhilePressed()
    {
        var go = new GameObject("T5");
        go.AddComponent<BoxCollider>();
        UISprite glow = Child<UISprite>(go, "Glow", Vector3.one);
        glow.alpha = 0.8f;
        UISprite dim = Child<UISprite>(go, "Dim", Vector3.one);
        UILabel label = Child<UILabel>(go, "Label", Vector3.one);
        GameObject scale = new GameObject("Scale");
        // The button is added while the object is inactive so its sprite arrays are in place when
        // activation runs its setup, which drops glow alpha from 0.8 to 0.
        go.SetActive(false);
        UIT5Button button = go.AddComponent<UIT5Button>();
        button.glowSprites = new[] { glow };
        button.dimSprites = new[] { dim };
        button.scaleSprite = scale;
        go.SetActive(true);
        Assert.Equal(0f, glow.alpha);

        // While pressed, glow returns to its stored 0.8, dim goes to 0 and the scale object
        // shrinks to 0.9.
        UICamera.Notify(go, "OnPress", true);
        Player.Run(8);
        Assert.Equal(0.8f, glow.alpha, 3);
        Assert.Equal(0f, dim.alpha, 3);
        Assert.Equal(0.9f, scale.transform.localScale.x, 3);
        Assert.True(scale.activeSelf);

        // Release reverses the press: glow 0, dim 1, scale 1; disabling then drops the label to
        // 0.33 alpha.
        UICamera.Notify(go, "OnPress", false);
        Player.Run(8);
        Assert.Equal(0f, glow.alpha, 3);
        Assert.Equal(1f, dim.alpha, 3);
        Assert.Equal(1f, scale.transform.localScale.x, 3);
        Assert.Equal(1f, label.alpha, 3);
        button.isDisabled = true;
        Assert.Equal(0.33f, label.alpha, 3);
        button.isDisabled = false;
        Assert.Equal(1f, label.alpha, 3);

        // EnableGlow drives glow to full alpha 1 rather than the stored 0.8.
        button.EnableGlow(true);
        Player.Run(3);
        Assert.Equal(1f, glow.alpha, 3);
    }

    [Fact]
    public void T5ToggleButtonGlowsOnlyThroughEnableGlow()
    {
        var go = new GameObject("Toggle");
        go.AddComponent<BoxCollider>();
        UISprite glow = Child<UISprite>(go, "Glow", Vector3.one);
        glow.alpha = 0.6f;
        UISprite dim = Child<UISprite>(go, "Dim", Vector3.one);
        go.SetActive(false);
        UIT5ToggleButton toggle = go.AddComponent<UIT5ToggleButton>();
        toggle.glowSprites = new[] { glow };
        toggle.dimSprites = new[] { dim };
        toggle.useOriginalAlphaValues = true;
        toggle.scaleSprite = dim.gameObject;
        go.SetActive(true);

        // For the toggle a press shrinks the scale sprite to 0.9 but leaves glow at 0.
        UICamera.Notify(go, "OnPress", true);
        Player.Run(8);
        Assert.Equal(0f, glow.alpha);
        Assert.Equal(0.9f, dim.transform.localScale.x, 3);

        // With useOriginalAlphaValues, EnableGlow brings glow back to its stored 0.6 and dims the
        // dim sprite to 0.
        toggle.EnableGlow(true);
        Player.Run(3);
        Assert.Equal(0.6f, glow.alpha, 3);
        Assert.Equal(0f, dim.alpha, 3);
    }

    [Fact]
    public void OnOffButtonsSwapOnClick()
    {
        var go = new GameObject("OnOff");
        go.SetActive(false);
        UISimpleButton on = CloseButton();
        on.name = "OnButton";
        on.transform.parent = go.transform;
        on.transform.localPosition = new Vector3(-50, 0, 0);
        UISimpleButton off = CloseButton();
        off.name = "OffButton";
        off.transform.parent = go.transform;
        off.transform.localPosition = new Vector3(50, 0, 0);
        // UIOnOffButtons is added while inactive and finds its two buttons by the names OnButton
        // and OffButton.
        UIOnOffButtons buttons = go.AddComponent<UIOnOffButtons>();
        go.SetActive(true);
        Player.Run(1);

        // At start Toggle is false and the OffButton reads "ON" from the left slot at -50.
        Assert.False(buttons.Toggle);
        Assert.Equal("ON", off.textLabel.text);
        Assert.Equal(-50f, off.transform.localPosition.x);

        // Clicking it sets Toggle, gives each button its own label and puts both back at their set
        // positions.
        UICamera.Notify(off.gameObject, "OnClick", null);
        Assert.True(buttons.Toggle);
        Assert.Equal("ON", on.textLabel.text);
        Assert.Equal("OFF", off.textLabel.text);
        Assert.Equal(-50f, on.transform.localPosition.x);
        Assert.Equal(50f, off.transform.localPosition.x);
    }

    [Fact]
    public void SliderFollowsTheTouchEasesItsBarAndPlaysItsSound()
    {
        var go = new GameObject("Slider");
        go.SetActive(false);
        UIProgressBar bar = go.AddComponent<UIProgressBar>();
        bar.bar = Child<UISprite>(go, "Bar", new Vector3(0, 20, 1));
        bar.barMaxWidth = 200f;
        Child<UISprite>(go, "Arrow", Vector3.one);
        UISimpleSlider slider = go.AddComponent<UISimpleSlider>();
        go.SetActive(true);
        slider.SetEndSmoothedSoundName("generic_button_tap");
        var values = new List<float>();
        slider.onValueChanged += values.Add;
        // The added collider is expected at 40 high, twice the bar sprite's height of 20.
        Assert.Equal(40f, go.GetComponent<BoxCollider>().size.y);

        // A touch 100 units right of centre, against barMaxWidth 200, maps the slider straight to
        // 0.5.
        UICamera.currentTouch.pos = new Vector2(Screen.width / 2f + 100f, Screen.height / 2f);
        UICamera.Notify(go, "OnPress", true);
        Assert.Equal(0.5f, slider.progressValue, 4);
        // Game time is frozen, yet the bar is expected to have eased part way toward 0.5, so its
        // easing runs on real time.
        Time.timeScale = 0f;
        Player.Run(2);
        Assert.InRange(bar.progressValue, 0.01f, 0.47f);
        Time.timeScale = 1f;

        // A drag 300 units right lands past the bar's end; after sixty steps the bar settles at
        // 0.96, which is 192 of the 200 width, the arrow sits at the bar's width and the end sound
        // plays.
        UICamera.currentTouch.pos = new Vector2(Screen.width / 2f + 300f, Screen.height / 2f);
        UICamera.Notify(go, "OnDrag", Vector2.zero);
        Player.Run(60);
        Assert.Equal(0.96f, bar.progressValue, 2);
        Assert.Equal(192f, bar.bar.transform.localScale.x, 0);
        Assert.Equal(bar.GetBarWidth(), go.transform.Find("Arrow").localPosition.x, 3);
        Assert.True(GameObject.Find("ZZZ_SoundManager").transform.Find("generic_button_tap").GetComponent<AudioSource>().isPlaying);

        // Setting 0.5 and then reassigning the value the slider reports leaves both the bar and
        // the last onValueChanged value at 0.48.
        slider.progressValue = 0.5f;
        slider.progressValue = slider.progressValue;
        Assert.Equal(0.48f, bar.progressValue, 4);
        Assert.Equal(0.48f, values[values.Count - 1], 4);
    }

    [Fact]
    public void ScrollControllerMovesItsPanelAndAutoTilerTilesItsTexture()
    {
        var scroll = Add<UIScrollController>("Scroll");
        scroll.draggablePanel = Child<UIDraggablePanel>(scroll.gameObject, "List", Vector3.one);
        // MoveRelative shifts the panel by -120; ResetPosition brings it back to 0.
        scroll.draggablePanel.MoveRelative(new Vector3(-120f, 0f, 0f));
        Assert.Equal(-120f, scroll.draggablePanel.transform.localPosition.x);
        scroll.draggablePanel.ResetPosition();
        Assert.Equal(0f, scroll.draggablePanel.transform.localPosition.x);

        var root = new GameObject("Tiled");
        UISprite back = Child<UISprite>(root, "Back", new Vector3(100, 80, 1));
        back.transform.localPosition = new Vector3(10, 20, 0);
        UITexture texture = Child<UITexture>(root, "Texture", Vector3.one);
        texture.material = new Material(Shader.Find("Tiled"));
        texture.mainTexture = new Texture2D(32, 16);
        UITextureAutoTiler tiler = texture.gameObject.AddComponent<UITextureAutoTiler>();
        tiler.back = back;
        Player.Run(1);

        // The tiler sizes the texture 16 units inside the 100 by 80 back (84 by 64), takes the
        // back's position with z -5, and sets _Scale to the size over the 32 by 16 texture: 84/32
        // and 64/16 = 4.
        Assert.Equal(new Vector3(84, 64, 1), texture.transform.localScale);
        Assert.Equal(new Vector3(10, 20, -5), texture.transform.localPosition);
        Assert.Equal(new Vector4(84f / 32f, 4f, 0f, 0f), texture.material.GetVector("_Scale"));
    }

    [Fact]
    public void ProgressBarsShowTheirValuesAndColoursCoverEveryAmmoType()
    {
        var energy = Add<EnergyProgressBar>("Energy");
        energy.bar = Child<UISprite>(energy.gameObject, "Bar", Vector3.one);
        energy.barMaxWidth = 100f;
        // The energy bar is expected to show widths in steps of 10 of its 100 width: 0.37 shows as
        // 40, 0.34 as 30.
        energy.progressValue = 0.37f;
        Assert.Equal(40f, UIUtil.GetWidth(energy.bar));
        energy.progressValue = 0.34f;
        Assert.Equal(30f, UIUtil.GetWidth(energy.bar));

        var discrete = Add<DiscreteProgressBar>("Discrete");
        discrete.bar = Child<UISprite>(discrete.gameObject, "Bar", Vector3.one);
        discrete.back = Child<UISprite>(discrete.gameObject, "Back", Vector3.one);
        // A value of 1.5 still shows the full width of 100, and SetColor leaves the back at 0.3
        // alpha.
        discrete.progressValue = 1.5f;
        discrete.SetColor(Color.red);
        Assert.Equal(100f, UIUtil.GetWidth(discrete.bar));
        Assert.Equal(0.3f, discrete.back.color.a, 4);

        UIColors colors = mMain.Nui.colors;
        colors.plasmaPlus = Color.magenta;
        colors.HEI = Color.red;
        colors.HV = Color.blue;
        var expected = new Dictionary<WeaponData.AmmoType, Color>
        {
            { WeaponData.AmmoType.Jacketed, Color.white }, { WeaponData.AmmoType.HEI, Color.red }, { WeaponData.AmmoType.DU, Color.red },
            { WeaponData.AmmoType.HV, Color.blue }, { WeaponData.AmmoType.ELE, Color.blue }, { WeaponData.AmmoType.PLP, Color.magenta },
            { WeaponData.AmmoType.PLM, Color.magenta },
        };
        // Comparing the count with the enum makes this fail when an ammo type is added without an
        // expected colour here.
        Assert.Equal(System.Enum.GetValues(typeof(WeaponData.AmmoType)).Length, expected.Count);
        foreach (var pair in expected)
        {
            Assert.Equal(pair.Value, colors.GetAmmoColor(pair.Key));
        }
        // With two tier colours, tier 3 is expected to give the last one, and tier -1 a fully
        // transparent colour.
        colors.tiers = new[] { Color.red, Color.green };
        Assert.Equal(Color.green, colors.GetTierColor(3));
        Assert.Equal(0f, colors.GetTierColor(-1).a);
    }

    [Fact]
    public void ShaderChangersSwapAndRestoreMaterials()
    {
        var shared = new Material(Shader.Find("UI")) { name = "Atlas" };
        UISpriteCustom first = Add<UISpriteCustom>("First");
        UISpriteCustom second = Add<UISpriteCustom>("Second");
        first.material = shared;
        second.material = shared;

        // Two widgets on the same shared material get one shared override material; reverting one
        // leaves the other's override in place.
        NUIChangeShader a = NUIChangeShader.Apply(first, shared);
        NUIChangeShader b = NUIChangeShader.Apply(second, shared);
        Assert.Same(a.material, b.material);
        Assert.Same(a.material, first.overrideMaterial);
        a.Revert();
        Assert.Null(first.overrideMaterial);
        Assert.NotNull(second.overrideMaterial);
        Material copy = b.material;
        // Once the last user reverts, the copied material is destroyed by the next frame.
        b.Revert();
        Player.Frame();
        Assert.True(copy == null);

        UILabelCustom label = Add<UILabelCustom>("Label");
        label.material = shared;
        NUIChangeShader byShader = NUIChangeShader.Apply(label, Shader.Find("Glow"));
        Assert.Equal("Glow", label.overrideMaterial.shader.name);
        // A second Apply on the same label replaces the earlier changer, which is destroyed, and
        // the override takes the shared material's UI shader.
        NUIChangeShader.Apply((UIWidget)label, shared);
        Player.Run(1);
        Assert.True(byShader == null);
        Assert.Equal("UI", label.overrideMaterial.shader.name);

        UITexture texture = Add<UITexture>("Texture");
        texture.material = shared;
        // For a UITexture the changer replaces material itself, and Revert puts the shared
        // material back.
        NUIChangeShader swap = NUIChangeShader.Apply(texture, Shader.Find("Glow"));
        Assert.Equal("Glow", texture.material.shader.name);
        swap.Revert();
        Assert.Same(shared, texture.material);
        // A plain UISprite gets no changer.
        Assert.Null(NUIChangeShader.Apply(Add<UISprite>("Plain"), shared));
    }

    /// <summary>
    /// Empty screen type so NUIWindow.Open has a concrete screen to open.
    /// </summary>
    class TestScreen : NUIScreen { }

    [Fact]
    public void FaderFadesWithEasingAndColourThenClosesAfterFadingOut()
    {
        var states = new List<FaderWindow.State>();
        FaderWindow fader = mMain.Nui.fader;
        fader.onFadeComplete += states.Add;
        UITexture texture = fader.GetComponentInChildren<UITexture>();

        // FadeIn turns on the collider at once; after eight steps of the 0.5 s fade alpha is
        // mid-way and the red colour applies.
        fader.FadeIn(0.5f, Color.red);
        Assert.True(fader.IsFading());
        Assert.True(fader.IsFadingIn());
        Assert.True(fader.GetComponent<BoxCollider>().enabled);
        Player.Run(8);
        Assert.InRange(texture.alpha, 0.3f, 0.7f);
        Assert.Equal(1f, texture.color.r);
        Player.Run(10);
        Assert.False(fader.IsFading());
        Assert.Equal(1f, texture.alpha);
        Assert.Equal(new[] { FaderWindow.State.FadeIn }, states);

        // With QuinticOut easing, alpha is expected in the 0 to 0.25 range after four steps.
        fader.FadeOut(0.5f, Color.black, 0.5f, Interpolators.EasingType.QuinticOut);
        Player.Run(4);
        Assert.InRange(texture.alpha, 0f, 0.25f);
        // Finishing the fade-out destroys the fader and Nui holds a new one with Overlay priority,
        // which stays above a newly opened screen.
        Player.Run(14);
        Assert.Equal(new[] { FaderWindow.State.FadeIn, FaderWindow.State.FadeOut }, states);
        Assert.True(fader == null);
        Assert.NotSame(fader, mMain.Nui.fader);
        Assert.Equal(NUIWindow.DepthOrderPriority.Overlay, mMain.Nui.fader.GetDepthOrderPriority());

        NUIWindow screen = NUIWindow.Open<TestScreen>();
        Assert.True(screen.depth < mMain.Nui.fader.depth);
        Assert.Same(mMain.Nui.transform, screen.transform.parent);
    }

    [Fact]
    public void BasePopupBuildsFromItsPrefabsAndClosesOnItsButton()
    {
        BasePopup popup = NUIWindow.Open<BasePopup>();
        Transform back = popup.transform.Find("PopupBack");
        Transform close = popup.transform.Find("CloseButton");

        Assert.NotNull(popup.GetComponent<UIPanel>());
        // The popup back is built 1100 by 800 with a 1075 by 760 inner fill, and the close button
        // sits at 490, 350 in front of it.
        Assert.Equal(new Vector3(1100, 800, 1), back.Find("Outline").localScale);
        Assert.Equal(new Vector3(1075, 760, 1), back.Find("InnerFill").localScale);
        Assert.Equal(new Vector3(490, 350, -1), close.localPosition);
        Assert.Equal(1100f, popup.width);

        // closeButtonEnabled shows and hides the close button object.
        popup.closeButtonEnabled = false;
        Assert.False(close.gameObject.activeSelf);
        popup.closeButtonEnabled = true;
        bool told = false;
        popup.SetCloseButtonAction(() => told = true);
        // A click on the close button runs the action set through SetCloseButtonAction, and one
        // step later the popup is destroyed.
        UICamera.Notify(close.gameObject, "OnClick", null);
        Player.Run(1);
        Assert.True(told);
        Assert.True(popup == null);
    }
}
