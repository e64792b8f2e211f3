namespace Zenmetor.ZenmetorAnalytic
{
    /// <summary>
    /// The currency earned: hard, soft or a third, named currency. The member name is the event subtype.
    /// </summary>
    public enum CurrencySourceType
    {
        HC_SOURCE,
        SC_SOURCE,
        TC_SOURCE,
    }
}
