/// <summary>
/// Tells the player a mission needs more energy than they have.
/// </summary>
public class NotEnoughEnergyPopup : InfoPopup
{
    public static new NotEnoughEnergyPopup Open()
    {
        NotEnoughEnergyPopup popup = NUIWindow.Open<NotEnoughEnergyPopup>();
        popup.Init(Singleton<HdLocalizationManager>.Instance.Localize("loc_not_enough_energy"), Singleton<HdLocalizationManager>.Instance.Localize("loc_not_enough_energy_text"));
        popup.AddButton(Singleton<HdLocalizationManager>.Instance.Localize("generic_ok"));
        return popup;
    }
}
