/*
 * Plays a staged reveal of an item plate: a fade, a scale-up of the two back sprites, then typing
 * and distortion effects on the labels, and finally the buttons. PlayAppearAnimation does nothing
 * unless advanced UI animations are enabled. Otherwise it stops the previous reveal and builds a
 * whole-plate fade. It then lets the overridable AddAppearAnimations fill the shared list, plays
 * that list, and starts each button's own reveal. The name and stat labels and button2 are
 * optional; the other widgets and button1 are used without null checks.
 */
using Interpolators;
using UnityEngine;

public class HomeItemPlate : MonoBehaviour
{
    public UISprite back;

    public UISprite statsBack;

    public UILabel nameLabel;

    public UILabel statLabel;

    public UILabel statValueLabel;

    public UITexture icon;

    public UIMainButton button1;

    public UIMainButton button2;

    /// <summary>
    /// Holds every animation of the latest reveal so the next reveal or StopAllAnimations can stop
    /// and clear them together.
    /// </summary>
    UIAnimationList _anims = new UIAnimationList(16);

    public void StopAllAnimations() {
        _anims.StopAndClear();
    }

    protected virtual void AddAppearAnimations(UIAnimationList anims, UIAnimationAlpha alphaGeneral, float delay) {
        alphaGeneral.animateChildren = false;
        alphaGeneral.multiplyOriginal = true;

        // The fade given in covers these widgets; the optional labels are added only when
        // assigned.
        alphaGeneral.AddWidget(back);
        alphaGeneral.AddWidget(statsBack);
        alphaGeneral.AddWidget(icon);

        if (nameLabel != null) {
            alphaGeneral.AddWidget(nameLabel);
        }

        if (statLabel != null) {
            alphaGeneral.AddWidget(statLabel);
        }

        alphaGeneral.AddWidget(statValueLabel);

        anims.Add(alphaGeneral);
        // Both back sprites scale from 0.001 of their size up to full over 0.4, starting at the
        // shared delay.
        anims.Add(back.gameObject.AddComponent<UIAnimationScaleRelative>().Setup(new Vector2(0.001f, 0.001f), Vector2.one, delay, 0.4f, EasingType.Linear));
        anims.Add(statsBack.gameObject.AddComponent<UIAnimationScaleRelative>().Setup(new Vector2(0.001f, 0.001f), Vector2.one, delay, 0.4f, EasingType.Linear));

        // Typing components are added anew on each reveal, while the distortion component is
        // fetched or added so it is reused on replays.
        if (nameLabel != null) {
            anims.Add(nameLabel.gameObject.AddComponent<UIAnimationTypingText>().Setup(delay + 0.3f, 0.4f));
            anims.Add(AnimationPresets.SetupPresetForText(Util.GetOrAddComponent<UIAnimationShaderDistortionTextureLabel>(nameLabel.gameObject)).Setup(delay + 0.4f, 0.4f));
        }

        if (statLabel != null) {
            anims.Add(statLabel.gameObject.AddComponent<UIAnimationTypingText>().Setup(delay + 0.3f, 0.4f));
            anims.Add(AnimationPresets.SetupPresetForText(Util.GetOrAddComponent<UIAnimationShaderDistortionTextureLabel>(statLabel.gameObject)).Setup(delay + 0.4f, 0.4f));
        }

        // The value label's effects get delay + 0.5 and delay + 0.7, later than the other labels'
        // + 0.3 and + 0.4, so with a delay of 1 they receive 1.5 and 1.7.
        anims.Add(statValueLabel.gameObject.AddComponent<UIAnimationTypingText>().Setup(delay + 0.5f, 0.4f));
        anims.Add(AnimationPresets.SetupPresetForText(Util.GetOrAddComponent<UIAnimationShaderDistortionTextureLabel>(statValueLabel.gameObject)).Setup(delay + 0.7f, 0.4f));
    }

    public void PlayAppearAnimation(float delay) {
        // Returning before StopAllAnimations leaves any running reveal untouched.
        if (!Main.Instance.QualitySetter.AdvancedUIAnimations) {
            return;
        }

        StopAllAnimations();

        // Fades the plate from 0.01 to full alpha over 0.2; AddAppearAnimations adds the widgets
        // to it.
        UIAnimationAlpha alphaAll = gameObject.AddComponent<UIAnimationAlpha>().Setup(0.01f, 1, delay, 0.2f);

        AddAppearAnimations(_anims, alphaAll, delay);

        _anims.Play();

        // Buttons start 0.3 after the delay, when the labels' typing also starts.
        button1.PlayAppearAnimation(delay + 0.3f);

        if (button2 != null) {
            button2.PlayAppearAnimation(delay + 0.3f);
        }
    }
}
