using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A popup with a title, a text and a row of buttons. A button runs its action, then closes the
/// popup when asked to.
/// </summary>
public class InfoPopup : BasePopup
{
    private UILabel _title;
    private UILabel _text;
    private List<UIMainButton> _buttons = new List<UIMainButton>();

    public static InfoPopup Open()
    {
        return NUIWindow.Open<InfoPopup>();
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        _title = AddLabel("Title", 300f);
        _text = AddLabel("Text", 0f);
    }

    private UILabel AddLabel(string name, float y)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = transform;
        go.transform.localPosition = new Vector3(0f, y, -2f);
        return go.AddComponent<UILabel>();
    }

    public void Init(string title, string text)
    {
        _title.text = title;
        _text.text = text;
    }

    public void AddButton(string text)
    {
        AddButton(text, UIMainButton.Style.Normal, null, true);
    }

    public void AddButton(string text, UIMainButton.Style style, Action onClick, bool closePopup)
    {
        UIMainButton button = AttachPrefab<UIMainButton>("MainButton", transform);
        button.SetText(text);
        button.style = style;
        button.onClick += () =>
        {
            if (onClick != null)
            {
                onClick();
            }
            if (closePopup)
            {
                Close();
            }
        };
        _buttons.Add(button);

        // The row stays centred: buttons 300 apart along the bottom.
        for (int i = 0; i < _buttons.Count; ++i)
        {
            _buttons[i].transform.localPosition = new Vector3(i * 300f - (_buttons.Count - 1) * 150f, -300f, -2f);
        }
    }
}
