using UnityEngine;

/// <summary>
/// The player's saved stats.
/// </summary>
public static class StatsSave
{
    /// <summary>
    /// The player's energy and currencies: "hard", "soft" and "rp" (the third currency). Earning or
    /// spending raises the currency's changed event.
    /// </summary>
    public class Controller
    {
        // Hard currency for one unit of the third currency, for each weapon tier above the first
        public const float ThirdCurrencyToHardCurrency = 0.1f;

        public int energy = 10;
        public float furyEnergy = 3f;
        public int hardCurrency;
        public int softCurrency;
        public int rp;
        public bool thirdCurrecyToSpecOpsTutorialShown;

        /// <summary>
        /// source and sourceType say where the money came from.
        /// </summary>
        public void EarnMoney(string type, int amount, string source, string sourceType)
        {
            Change(type, amount);
        }

        /// <summary>
        /// item and itemType say what the money bought.
        /// </summary>
        public void SpendMoney(string type, int amount, string item, string itemType)
        {
            Change(type, -amount);
        }

        // The balance left after paying cost; below zero, the shortfall.
        public int MoneyDelta(string type, int cost)
        {
            return Balance(type) - cost;
        }

        public bool IsEnoughMoney(string type, int cost)
        {
            return MoneyDelta(type, cost) >= 0;
        }

        public int GetConvertCurrencyToHC(string type, int amount, int tier)
        {
            return type == "hard" ? amount : Mathf.CeilToInt(amount * ThirdCurrencyToHardCurrency * (tier + 1));
        }

        private int Balance(string type)
        {
            return type == "hard" ? hardCurrency : type == "soft" ? softCurrency : rp;
        }

        private void Change(string type, int amount)
        {
            int before = Balance(type);
            if (type == "hard")
            {
                hardCurrency += amount;
                Main.Instance.Events.onHardCurrencyChanged(before, hardCurrency);
            }
            else if (type == "soft")
            {
                softCurrency += amount;
                Main.Instance.Events.onSoftCurrencyChanged(before, softCurrency);
            }
            else
            {
                rp += amount;
            }
        }
    }
}
