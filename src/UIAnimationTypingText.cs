/// <summary>
/// Types its label's text in, a letter at a time.
/// </summary>
public class UIAnimationTypingText : UIAnimation
{
    private UILabel _label;
    private string _text;

    public UIAnimationTypingText Setup(float delay, float duration)
    {
        this.delay = delay;
        this.duration = duration;
        return this;
    }

    protected override void OnPlay()
    {
        _label = GetComponent<UILabel>();
        _text = _label.text;
        OnUpdate(0f);
    }

    protected override void OnUpdate(float t)
    {
        _label.text = _text.Substring(0, (int)(_text.Length * t));
    }
}
