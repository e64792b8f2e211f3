/// <summary>
/// Tells the player a PvE mission needs more fury than they have.
/// </summary>
public class NotEnoughFuryEnergyPopup : InfoPopup
{
    public static new NotEnoughFuryEnergyPopup Open()
    {
        NotEnoughFuryEnergyPopup popup = NUIWindow.Open<NotEnoughFuryEnergyPopup>();
        popup.Init(Singleton<HdLocalizationManager>.Instance.Localize("loc_not_enough_fury"), Singleton<HdLocalizationManager>.Instance.Localize("loc_not_enough_fury_text"));
        popup.AddButton(Singleton<HdLocalizationManager>.Instance.Localize("generic_ok"));
        return popup;
    }
}
