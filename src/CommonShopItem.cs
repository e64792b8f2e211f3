using UnityEngine;

/// <summary>
/// A store item the player owns once given, with an upgrade tree kept for it by the item's id.
/// </summary>
public abstract class CommonShopItem : BaseShopItem
{
    public string upgradeTreeId;

    public abstract bool CanBeBought();

    protected abstract void GiveToPlayer();

    /// <summary>
    /// Gives the item to the player for price soft currency (nothing when the price is 0), saving
    /// the player's progress when asked.
    /// </summary>
    public void Give(bool save, int price)
    {
        if (price > 0)
        {
            Main.Instance.PlayerInfo.stats.SpendMoney("soft", price, id, GetType().Name);
        }
        GiveToPlayer();
        if (save)
        {
            Main.Instance.PlayerInfo.Save();
        }
    }

    public bool CanBeUpgraded()
    {
        return upgradeTreeId != null && Main.Instance.Data.upgradeTrees.ContainsKey(upgradeTreeId);
    }

    public string GetUpgradeTreeId()
    {
        return upgradeTreeId;
    }

    public string GetUpgradeTreeEntity()
    {
        return id;
    }
}
