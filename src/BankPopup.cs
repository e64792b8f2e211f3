using System;
using System.Collections.Generic;
using Zenmetor.Plugins.AInAppPurchase;
using UnityEngine;

public class BankPopup : NUIPopup
{
    [SerializeField]
    private UISprite _back;

    [SerializeField]
    private UIMainButton _freeGoldButton = null;

    [SerializeField]
    private UIMainButton _watchVideoButton = null;

    [SerializeField]
    private UIMainButton _closeButton;

    private UIGrid _shopGrid;
    private UIDraggablePanel _dragPanel;

    [SerializeField]
    private UILabel _hcLabel;

    [SerializeField]
    private UILabel _scLabel;

    [SerializeField]
    private UILabel _tcLabel;

    [SerializeField]
    private Transform helperPos = null;

    [SerializeField]
    private Transform itemList = null;


    [SerializeField]
    private Color bgColor = new Color(0f, 0f, 0f, 0.98f);

    private List<NUIElement> _shopItems = new List<NUIElement>();
    private static int _needMoneyCount = 0;
    private bool _scrollToSelectedPlate;
    private NUIElement _selectedPlate;

    public static BankPopup Open(int count)
    {
        _needMoneyCount = count - Main.Instance.PlayerInfo.stats.hardCurrency;
        return NUIWindow.Open<BankPopup>();
    }

    void Awake()
    {
        GetComponent(out _dragPanel, "Items/List");
        GetComponent(out _shopGrid, "Items/List/Grid");
        GetComponent(out _back, "Back");
        _closeButton.onClick += OnCloseBank;
        _freeGoldButton.onClick += OnFreeGoldButton;
        _watchVideoButton.onClick += OnAdColonyButtonClick;
        UIUtil.SetWidth(_back, UIUtil.ScreenWidth() - 20);
        _dragPanel.GetComponent<UIPanel>().clipRange = new Vector4(0, -30, UIUtil.GetWidth(_back), 680);
    }

    void Start()
    {
        _closeButton.SetText(Singleton<HdLocalizationManager>.Instance.Localize("loc_close"));

        var watchForFree = Singleton<HdLocalizationManager>.Instance.Localize("loc_bank_watch_video_title") + " " + Singleton<HdLocalizationManager>.Instance.LocalizeFormat("loc_bank_get_free_gold", UIUtil.FormatHcCurrencyString(1, true) + UIUtil.ToNGUIString(Color.white));
        _watchVideoButton.SetText(watchForFree);

        var getMoreGold = Singleton<HdLocalizationManager>.Instance.Localize("loc_bank_get_more_gold_1") + " " + Singleton<HdLocalizationManager>.Instance.LocalizeFormat("loc_bank_get_more_gold_2", string.Format("{0}{1}{2}", UIUtil.ToNGUIString(UIUtil.HcColor), UIUtil.HcSymbol, UIUtil.ToNGUIString(Color.white)));
        _freeGoldButton.SetText(getMoreGold);
    }

    protected override void OnActivate()
    {
        App.NoNetworkWarningWasShown = false;
        Main.Instance.Events.onSoftCurrencyChanged += OnStatsChange;
        Main.Instance.Events.onHardCurrencyChanged += OnStatsChange;
        Main.Instance.Events.onIapPurchased += OnIAPPurchased;
        _selectedPlate = null;
        Main.Instance.ShopData.ValidateIAPs();
        Main.Instance.ShopData.onIAPsValidationUpdated += Populate;

        UpdatePlayerInfo();
        Populate();

        Main.Instance.IsBankPopupShown = true;

        Singleton<PluginManager>.Instance.PlayHaven.ShowPlacement("bank_launch", true);

        if (_needMoneyCount > 0 && _shopItems != null && _shopItems.Count > 0)
        {
            if (_selectedPlate == null)
            {
                _selectedPlate = _shopItems[_shopItems.Count - 1];
            }

            _scrollToSelectedPlate = true;
        }

        RefreshVideoButtonState();
        bgTintColor = bgColor;
        base.OnActivate();
    }

    public void RefreshVideoButtonState()
    {
    }

    protected override void OnDeactivate()
    {
        if (Main.Exists)
        {
            Main.Instance.Events.onSoftCurrencyChanged -= OnStatsChange;
            Main.Instance.Events.onHardCurrencyChanged -= OnStatsChange;
            Main.Instance.Events.onIapPurchased -= OnIAPPurchased;
            Main.Instance.ShopData.onIAPsValidationUpdated -= Populate;
        }
        _shopItems.Clear();
    }

    public void OnIAPPurchased(bool isHC, int count, decimal price)
    {
        Populate();
    }

    private void Populate()
    {
        Clear();
        ShopData.m_subList.Clear();
#if UNITY_ANDROID && !UNITY_EDITOR
        if (Marketplace.IsSupported(StoreCapability.GoogleSubscriptionRecommendation) && GWalletHelper.IsSubscriptionRecommendationAvailable())
#else
        if (Marketplace.IsSupported(StoreCapability.AmazonSubscriptionRecommendation) && GWalletHelper.IsSubscriptionRecommendationAvailable())
#endif
        {
            var iaps = Main.Instance.ShopData.storeConfig.FindGroupItems("iaps");
            foreach (var item in iaps)
            {
                if (item.item.readyToShow)
                {
                    AddItem(item.item);
                    for (int i = 0; i < GWalletHelper.subscription_recommendations.Length; ++i)
                    {
                        GWSubscriptionRecommendation_Unity recommendation = GWalletHelper.subscription_recommendations[i];
                        if (recommendation.m_storeSkuCode.IndexOf((item.item as IAPShopItem).productId) == 0)
                        {
                            IAPShopItem baseItem = item.item as IAPShopItem;
                            IAPShopItem shopItem = baseItem.Clone() as IAPShopItem;
                            shopItem.subId = recommendation.m_storeSkuCode;
                            if (!int.TryParse(recommendation.m_displayUrl, out shopItem.amount))
                            {
                                shopItem.amount = baseItem.amount + baseItem.amount / 2;
                            }

                            shopItem.bonusPercent = (int)(shopItem.amount * 100f / (baseItem.amount * 100f / (baseItem.bonusPercent + 100))) - 100;

                            shopItem.RefreshState();

                            AddItem(shopItem);
                            ShopData.m_subList.Add(shopItem);
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            var iaps = Main.Instance.ShopData.storeConfig.FindGroupItems("iaps");
            foreach (var item in iaps)
            {
                if (item.item.readyToShow)
                {
                    AddItem(item.item);
                }
            }
        }

        _dragPanel.GetComponent<UIPanel>().Refresh();
        _shopGrid.Reposition();
        _dragPanel.ResetPosition();
    }

    private void AddItem(BaseShopItem item)
    {
        IAPShopItem data = item as IAPShopItem;
        var plate = AttachElement<BaseShopItemPlate>("Plates/BankShopItemPlate", _shopGrid.transform);
        plate.Init(item);
        plate.onClick = delegate(BaseShopItem i)
                        {
                            i.Purchase();
                            Zenmetor.SoundManager.ISoundEffect shopPurchase = Zenmetor.SoundManager.SoundManager.Instance.GetEffect("menu_upgrade_purchased");
                            if (shopPurchase != null)
                            {
                                shopPurchase.Play();
                                shopPurchase.Dispose();
                            }
                        };

        _shopItems.Add(plate);

        if (data.amount > _needMoneyCount && _selectedPlate == null)
        {
            _selectedPlate = plate;
        }
    }

    private void Clear()
    {
        _shopItems.ForEach(e => e.Remove());
        _shopItems.Clear();
        _selectedPlate = null;
    }

    private void UpdatePlayerInfo()
    {
        StatsSave.Controller stats = Main.Instance.PlayerInfo.stats;
        _hcLabel.text = UIUtil.FormatHcCurrencyString(stats.hardCurrency, true);
        _scLabel.text = UIUtil.FormatScCurrencyString(stats.softCurrency, true);
        _tcLabel.text = UIUtil.FormatRpCurrencyString(stats.rp, true);
    }

    private void OnStatsChange(int before, int now)
    {
        UpdatePlayerInfo();
    }

    private void OnFreeGoldButton()
    {
        if (App.Instance)
        {
            App.Instance.GetFreeGold();
        }
    }

    private void OnAdColonyButtonClick()
    {
        if (App.Instance)
        {
            App.Instance.WatchVideo(null);
        }
    }

    private void OnCloseBank()
    {
        Singleton<PluginManager>.Instance.PlayHaven.ShowPlacement("bank_close", true);
        Close();
        Main.Instance.IsBankPopupShown = false;
    }

    private void Update()
    {
        if ((_selectedPlate != null) && _scrollToSelectedPlate)
        {
            if (Mathf.Abs(_dragPanel.currentMomentum.x) > 0.005f)
            {
                _scrollToSelectedPlate = false;
                return;
            }
 
            var pos = Main.Instance.Nui.uiCamera.cachedCamera.WorldToViewportPoint(_selectedPlate.transform.position);
            var diff = pos.x - 0.5f;
            var maxDistToScrollWithScreen = Mathf.Abs(diff * UIUtil.ScreenWidth());
            float speed = Interpolators.Easing.cubicOut(Mathf.Clamp01(Mathf.Abs(diff) * 1.3f), 40, 4960, 1f);
            _dragPanel.MoveRelative(new Vector3(Mathf.Clamp(-Mathf.Sign(diff) * Mathf.Min(Time.deltaTime, 0.1f) * speed, -maxDistToScrollWithScreen, maxDistToScrollWithScreen), 0f, 0f));
            
            var constrainOffset = _dragPanel.GetComponent<UIPanel>().CalculateConstrainOffset(_dragPanel.bounds.min, _dragPanel.bounds.max);
            if (constrainOffset.x != 0)
            {
                _dragPanel.MoveRelative(constrainOffset);
                _scrollToSelectedPlate = false;
            }

            if (Mathf.Abs(diff) < 0.01f)
            {
                _scrollToSelectedPlate = false;
            }
        }
    }
}
