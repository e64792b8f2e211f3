using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The developer test menu's list: a page of buttons, one per enemy to spawn or mission to load,
/// and a button to the next page while there are more.
/// </summary>
public class CheatsPopup : BasePopup
{
    public const int PageSize = 8;

    private List<UIMainButton> _buttons = new List<UIMainButton>();

    public static CheatsPopup Open()
    {
        return NUIWindow.Open<CheatsPopup>();
    }

    public void OpenEnemies(int page)
    {
        ShowPage(Main.Instance.Data.enemies.Keys.ToList(), page, OpenEnemies, id => Scene.Hive.Spawn(id, Util.FindOrCreate("/CheatsEnemies"), null, null));
    }

    public void OpenMissions(int page)
    {
        ShowPage(Main.Instance.Data.missions.Keys.ToList(), page, OpenMissions, id => Main.Instance.AppGame.GoToGameLevel(Main.Instance.Data.missions[id]));
    }

    /// <summary>
    /// A picked entry runs its action and closes the popup.
    /// </summary>
    private void ShowPage(List<string> ids, int page, Action<int> openPage, Action<string> pick)
    {
        foreach (UIMainButton button in _buttons)
        {
            Destroy(button.gameObject);
        }
        _buttons.Clear();

        foreach (string id in ids.Skip(page * PageSize).Take(PageSize))
        {
            string picked = id;
            AddButton(id, () =>
            {
                pick(picked);
                Close();
            });
        }
        if (ids.Count > (page + 1) * PageSize)
        {
            AddButton(">", () => openPage(page + 1));
        }
    }

    private void AddButton(string text, Action onClick)
    {
        UIMainButton button = AttachPrefab<UIMainButton>("MainButton", transform);
        button.SetText(text);
        button.onClick += onClick;
        button.transform.localPosition = new Vector3(0f, 300f - _buttons.Count * 70f, -2f);
        _buttons.Add(button);
    }
}
