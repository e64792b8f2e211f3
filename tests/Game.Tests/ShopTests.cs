/*
 * Drives the bank, ammo upgrade and home screen UI of a started game, simulating taps with
 * UICamera.Notify and time with Player frames, then reads currency, labels, positions, sounds and
 * the log. xUnit builds a new instance per test, so the constructor starts a game for each test.
 * It also clears the static subscription recommendations, and Dispose clears them again. That
 * static list decides whether the bank shows an extra subscription plate, and a value set by one
 * test would otherwise carry into the next. Store results are read from log lines or from the
 * currency change they cause.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Zenmetor.Plugins.AInAppPurchase;

public class ShopTests : EngineTest
{
    /// <summary>
    /// The Main returned by StartGame for this test.
    /// </summary>
    readonly Main mMain;

    public ShopTests()
    {
        mMain = StartGame();
        GWalletHelper.subscription_recommendations = new GWSubscriptionRecommendation_Unity[0];
    }

    public override void Dispose()
    {
        GWalletHelper.subscription_recommendations = new GWSubscriptionRecommendation_Unity[0];
        base.Dispose();
    }

    /// <summary>
    /// Finds the AudioSource on a named child of the sound manager object and returns null when
    /// that child is missing; if the manager object itself is missing, the transform access throws.
    /// </summary>
    static AudioSource Sound(string name)
    {
        Transform sound = GameObject.Find("ZZZ_SoundManager").transform.Find(name);
        return sound == null ? null : sound.GetComponent<AudioSource>();
    }

    [Fact]
    public void BankListsPacksScrollsToTheOneNeededAndBuysThroughTheStore()
    {
        mMain.PlayerInfo.stats.hardCurrency = 50;
        BankPopup bank = BankPopup.Open(250);
        Player.Frame();
        var plates = new List<BaseShopItemPlate>(bank.GetComponentsInChildren<BaseShopItemPlate>());
        Assert.Equal(3, plates.Count);
        Assert.True(mMain.IsBankPopupShown);
        Assert.Equal("50 HC", bank.transform.Find("Currencies/Hard").GetComponent<UILabel>().text);
        Assert.Equal(new Vector3(320, 0, 0), plates[1].transform.localPosition);
        Assert.Contains("[Ads] Interstitial: bank_launch", Log);

        Transform list = bank.transform.Find("Items/List");
        float start = list.localPosition.x;
        // The list moves during these frames, so its x position must differ from the one taken
        // right after opening.
        Player.Run(30);
        Assert.NotEqual(start, list.localPosition.x);

        // By default the store fails the purchase, so hard currency stays at 50, while the
        // purchase sound still plays.
        UICamera.Notify(plates[1].gameObject, "OnClick", null);
        Assert.Contains("OnTransactionFailed: ID=com.zenmetor.t5.gold_large", Log);
        Assert.Equal(50, mMain.PlayerInfo.stats.hardCurrency);
        Assert.True(Sound("menu_upgrade_purchased").isPlaying);

        // Once the store completes purchases, the same plate adds 600, taking 50 to 650, and the
        // currency label updates without waiting a frame.
        Zenmetor.IAP.AIAP.TestCompletesPurchases = true;
        UICamera.Notify(plates[1].gameObject, "OnClick", null);
        Assert.Equal(650, mMain.PlayerInfo.stats.hardCurrency);
        Assert.Equal("650 HC", bank.transform.Find("Currencies/Hard").GetComponent<UILabel>().text);
        // After a frame the plate count is still 3, so a purchase neither adds nor drops plates.
        Player.Frame();
        Assert.Equal(3, bank.GetComponentsInChildren<BaseShopItemPlate>().Length);

        UICamera.Notify(bank.transform.Find("Close").gameObject, "OnClick", null);
        Player.Frame();
        Assert.True(bank == null);
        Assert.False(mMain.IsBankPopupShown);
        // This call has no assert, so the test only requires that earning currency after the bank
        // has closed does not throw.
        mMain.PlayerInfo.stats.EarnMoney("hard", 1, "test", "test");
    }

    [Fact]
    public void BankOffersARecommendedSubscriptionBesideItsPack()
    {
        // One recommendation adds a fourth plate. Its entry still gets 150 currency and a 50
        // percent bonus from shop data, even though the display field holds a non-numeric value.
        GWalletHelper.subscription_recommendations = new[] { new GWSubscriptionRecommendation_Unity { m_storeSkuCode = "com.zenmetor.t5.gold_small.sub", m_displayUrl = "not a number" } };
        BankPopup bank = BankPopup.Open(0);
        BaseShopItemPlate[] plates = bank.GetComponentsInChildren<BaseShopItemPlate>();
        Assert.Equal(4, plates.Length);
        IAPShopItem sub = ShopData.m_subList[0];
        Assert.Equal("com.zenmetor.t5.gold_small.sub", sub.subId);
        Assert.Equal(150, sub.amount);
        Assert.Equal(50, sub.bonusPercent);
        // The second plate is the subscription, so tapping it starts a purchase of the sub id.
        UICamera.Notify(plates[1].gameObject, "OnClick", null);
        Assert.Contains("Purchasing com.zenmetor.t5.gold_small.sub", Log);
    }

    /// <summary>
    /// Adds rifle_mk1 to the inventory and opens the popup on node 1 of the rifle upgrade tree.
    /// Init fills the labels and buttons, and one frame passes before the caller reads them.
    /// </summary>
    AmmoUpgradePopUp OpenAmmoUpgrade()
    {
        mMain.PlayerInfo.weapons.AddWeaponToInventory("rifle_mk1");
        var popup = AmmoUpgradePopUp.Open();
        popup.WeaponEntityId = "rifle_mk1";
        popup.UpgradeNode = (UpgradeTreeData.WeaponNodeData)mMain.Data.upgradeTrees["rifle"].nodes[1];
        popup.Init();
        Player.Frame();
        return popup;
    }

    [Fact]
    public void AmmoUpgradeShowsItsPriceAndBuysWithHardCurrencyWhenThereIsEnough()
    {
        // The upgrade screen is opened first so the test can see a purchase swap its weapon model
        // and connectors.
        UpgradeScreen screen = UpgradeScreen.Open();
        AmmoUpgradePopUp popup = OpenAmmoUpgrade();
        Assert.Equal("[ffffff]High explosive[-]", popup.ammoTypeLabel.text);
        Assert.Equal("Adds [ffffff]+5[-] Damage", popup.upgradeValue.text);
        Assert.True(popup.HEI_BG.gameObject.activeSelf && popup.specOpButton.gameObject.activeSelf);
        Assert.False(popup.HV_Bg.gameObject.activeSelf);
        Assert.Equal("HC 20", popup.hcButton.textLabel.text);
        Assert.Equal("RP 50", popup.rpButton.textLabel.text);
        Assert.Equal("rifle_mk1", popup.weaponTexture.mainTexture.name);

        // Without enough hard currency for the price of 20, the tap opens an InfoPopup and plays
        // the failure sound, and the popup stays open.
        UICamera.Notify(popup.hcButton.gameObject, "OnClick", null);
        Assert.NotNull(Object.FindObjectOfType<InfoPopup>());
        Assert.True(Sound("upgrade_break_failure").isPlaying);
        Assert.False(popup == null);

        // 30 minus the price of 20 leaves 10. Buying completes the node, replaces rifle_mk1 with
        // rifle_mk2 in the saved inventory, updates the screen and closes the popup.
        mMain.PlayerInfo.stats.hardCurrency = 30;
        UICamera.Notify(popup.hcButton.gameObject, "OnClick", null);
        Player.Frame();
        Assert.Equal(10, mMain.PlayerInfo.stats.hardCurrency);
        Assert.True(mMain.Data.upgradeTrees["rifle"].nodes[1].IsCompleted("rifle_mk1"));
        Assert.Equal(new List<string> { "rifle_mk2" }, PlayerInfo.Load().weapons.inventory);
        Assert.Equal("rifle_mk2", screen.weaponModelId);
        Assert.Equal(new List<string> { "2-3" }, screen.connectors);
        Assert.True(popup == null);
    }

    [Fact]
    public void AmmoUpgradeWithTheThirdCurrencyLeadsToSpecOpsFirstThenOffersHardCurrency()
    {
        AmmoUpgradePopUp popup = OpenAmmoUpgrade();
        // The first tap of the third-currency button does not buy. It closes the popup, opens the
        // missions screen on limited-time missions and sets the tutorial flag, so the second
        // attempt below gets a purchase offer instead.
        UICamera.Notify(popup.rpButton.gameObject, "OnClick", null);
        Player.Frame();
        Assert.True(popup == null);
        Assert.True(((MissionsScreen)mMain.Nui.screen).limitedTimeMissionsSelected);
        Assert.True(mMain.PlayerInfo.stats.thirdCurrecyToSpecOpsTutorialShown);

        popup = OpenAmmoUpgrade();
        // With 30 of the 50 RP price, the offer covers the shortfall with hard currency. Button 1
        // reads 4 HC, and paying it spends all RP and 4 of the 10 HC, leaving 6.
        mMain.PlayerInfo.stats.rp = 30;
        mMain.PlayerInfo.stats.hardCurrency = 10;
        UICamera.Notify(popup.rpButton.gameObject, "OnClick", null);
        InfoPopup offer = Object.FindObjectOfType<InfoPopup>();
        UIMainButton[] buttons = offer.GetComponentsInChildren<UIMainButton>();
        Assert.Equal("4 HC", buttons[1].textLabel.text);
        UICamera.Notify(buttons[1].gameObject, "OnClick", null);
        Assert.Equal(0, mMain.PlayerInfo.stats.rp);
        Assert.Equal(6, mMain.PlayerInfo.stats.hardCurrency);
        Assert.True(mMain.Data.upgradeTrees["rifle"].nodes[1].IsCompleted("rifle_mk1"));
    }

    [Fact]
    public void HomeScreenPiecesPlayTheirAppearAnimations()
    {
        HomeBottomMenu menu = HomeBottomMenu.Create();
        Player.Frame();
        Transform back = menu.transform.Find("Back");
        Assert.Equal(639f, back.Find("Left").localScale.x);
        Assert.Equal("NUI/Grid Distortion", menu.transform.Find("Grid/Left").GetComponent<UISpriteCustom>().overrideMaterial.shader.name);
        // PlayAppear(false) puts the menu at y -800 at once, and it reaches -300 after 25 frames;
        // the delayed PlayAppear(true, 0.2f) brings the back piece to y 200 within 15 frames.
        menu.PlayAppear(false);
        Assert.Equal(-800f, menu.transform.localPosition.y, 1);
        Player.Run(25);
        Assert.Equal(-300f, menu.transform.localPosition.y, 1);
        menu.PlayAppear(true, 0.2f);
        Player.Run(15);
        Assert.Equal(200f, back.localPosition.y, 1);

        var plate = ((GameObject)Object.Instantiate(Resources.Load("NUI/Plates/HomeItemPlate"))).GetComponent<HomeItemPlate>();
        // Nine frames in, the back scale lies between its start and 300, and four frames later the
        // name label shows 1 to 4 typed characters with an override material. By frame 53 both
        // have final values, and the stat label has no override material.
        plate.PlayAppearAnimation(0f);
        Player.Run(9);
        Assert.InRange(plate.back.transform.localScale.x, 200f, 299f);
        Player.Run(4);
        Assert.InRange(plate.nameLabel.text.Length, 1, 4);
        Assert.NotNull(((UILabelCustom)plate.nameLabel).overrideMaterial);
        Player.Run(40);
        Assert.Equal(300f, plate.back.transform.localScale.x, 1);
        Assert.Equal("Rifle", plate.nameLabel.text);
        Assert.Null(((UILabelCustom)plate.statValueLabel).overrideMaterial);
        plate.PlayAppearAnimation(0f);
        // StopAllAnimations must remove the animation components a just-started appear added. This
        // shows only after a frame, because Unity destroys objects at the end of a frame.
        plate.StopAllAnimations();
        Player.Frame();
        Assert.Empty(plate.GetComponentsInChildren<UIAnimationScaleRelative>());
        // With advanced UI animations off, the appear adds no typing animation at all.
        mMain.QualitySetter.AdvancedUIAnimations = false;
        plate.PlayAppearAnimation(0f);
        Assert.Empty(plate.GetComponentsInChildren<UIAnimationTypingText>());
    }

    [Fact]
    public void LogoShowsRotatesInBurstsAndTogglesSmoke()
    {
        // A new logo has its text and smoke hidden; ToggleSmoke(true) shows the smoke only while
        // the quality setting allows smoke in the main menu.
        LogoOCP logo = NUIElement.Create<LogoOCP>();
        Assert.False(logo.text.gameObject.activeSelf);
        Assert.False(logo.smoke.gameObject.activeSelf);
        logo.ToggleSmoke(true);
        Assert.True(logo.smoke.gameObject.activeSelf);
        mMain.QualitySetter.smokeInMainMenu = false;
        logo.ToggleSmoke(true);
        Assert.False(logo.smoke.gameObject.activeSelf);

        logo.PlayShow();
        logo.PlayTextShow();
        Assert.True(logo.IsAnimationPlaying());
        Assert.True(Sound("screen_swipe").isPlaying);
        Player.Run(12);
        Assert.False(logo.IsAnimationPlaying());

        logo.SetLogoPos(1, 2, 3);
        Assert.Equal(new Vector3(1, 2, 3), logo.logo.localPosition);
        // PlayRotation runs in bursts: within 40 frames the animation must stop at least once. The
        // while loop then counts frames, up to 90, until it plays again, and that gap must be 30
        // to 70 frames.
        logo.PlayRotation();
        bool paused = false;
        for (int i = 0; i < 40; i++)
        {
            Player.Frame();
            paused |= !logo.logoAnimation.isPlaying;
        }
        Assert.True(paused);
        int steady = 0;
        while (!logo.logoAnimation.isPlaying && steady++ < 90) Player.Frame();
        Assert.InRange(steady, 30, 70);
        // ShowLogo(false) stops every animation and hides the logo object.
        logo.ShowLogo(false);
        Assert.False(logo.IsAnimationPlaying());
        Assert.False(logo.logo.gameObject.activeSelf);
        Assert.NotNull(logo.shaderHelperShopScreen);
    }
}
