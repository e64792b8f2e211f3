namespace Zenmetor.ZenmetorAnalytic
{
    /// <summary>
    /// The currency spent: hard, soft or a third, named currency. The member name is the event subtype.
    /// </summary>
    public enum CurrencySinkType
    {
        HC_SINK,
        SC_SINK,
        TC_SINK,
    }
}
