using System.Collections.Generic;

/// <summary>
/// Animations that play and stop together.
/// </summary>
public class UIAnimationList
{
    private List<UIAnimation> _animations;

    public UIAnimationList(int capacity)
    {
        _animations = new List<UIAnimation>(capacity);
    }

    public int Count
    {
        get { return _animations.Count; }
    }

    public void Add(UIAnimation animation)
    {
        _animations.Add(animation);
    }

    public void Play()
    {
        foreach (UIAnimation animation in _animations)
        {
            animation.Play();
        }
    }

    /// <summary>
    /// Stops every animation, removes the ones still there, and empties the list.
    /// </summary>
    public void StopAndClear()
    {
        foreach (UIAnimation animation in _animations)
        {
            if (animation != null)
            {
                animation.Stop();
                UnityEngine.Object.Destroy(animation);
            }
        }
        _animations.Clear();
    }
}
