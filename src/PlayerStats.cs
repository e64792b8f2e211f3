/// <summary>
/// The player's energy and currencies. Earning raises the currency's changed event.
/// </summary>
public class PlayerStats
{
    public int energy = 10;
    public float furyEnergy = 3f;
    public int hardCurrency;
    public int softCurrency;

    /// <summary>
    /// type is "hard" or "soft"; source and sourceType say where the money came from.
    /// </summary>
    public void EarnMoney(string type, int amount, string source, string sourceType)
    {
        if (type == "hard")
        {
            int before = hardCurrency;
            hardCurrency += amount;
            Main.Instance.Events.onHardCurrencyChanged(before, hardCurrency);
        }
        else
        {
            int before = softCurrency;
            softCurrency += amount;
            Main.Instance.Events.onSoftCurrencyChanged(before, softCurrency);
        }
    }
}
