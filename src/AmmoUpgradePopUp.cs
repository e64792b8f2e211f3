/*
 * Shows the cost and damage gain of one ammo upgrade node and lets the player buy it with hard
 * currency or rp. Callers set WeaponEntityId and UpgradeNode and then call Init, which fills the
 * labels, shows only the currency buttons whose cost is above zero, and picks an ammo background.
 * A button press goes through a TryRunUpgrade method that spends the currency and runs the node's
 * upgrade. On success PurchaseSuccess swaps the inventory weapon, saves, refreshes an open
 * UpgradeScreen and closes the popup.
 */
using UnityEngine;


/// <summary>
/// Displayed for ammo upgrades
/// </summary>
public class AmmoUpgradePopUp : NUIPopup
{
	public static AmmoUpgradePopUp Open()
	{
		return NUIWindow.Open<AmmoUpgradePopUp>();
	}

	public override bool IsCached()
	{
		return false;
	}

	public UIMainButton closeButton;
	public UIMainButton hcButton;
	public UIMainButton rpButton;

	public UILabel attackValue;
	public UILabel upgradeValue;
	public UILabel ammoTypeLabel;
	public UILabel ammoTipLabel;
	
	public UISimpleButton specOpButton;
	
	public Transform Plasma2_BG;
	public Transform HEI_BG;
	public Transform HV_Bg;

	public UITexture weaponTexture;
	public Transform weaponTextureTransform;
	
	/// <summary>
	/// Set through UpgradeNode before Init; Init and the purchase methods read it without a null
	/// check.
	/// </summary>
	private UpgradeTreeData.WeaponNodeData mUpgradeNode;
	private string mWeaponEntity;
	
	public string WeaponEntityId { get {return mWeaponEntity;} set{mWeaponEntity = value;}}
	public UpgradeTreeData.WeaponNodeData UpgradeNode { get {return mUpgradeNode;} set{mUpgradeNode = value;}}
	
	private Color mColor1 = new Color(0.35f, 0.51f, 1.0f, 1.0f);
	private Color mColor2 = new Color(0f, 0.75f, 1f, 1f);
	private void Awake()
	{
	}

	void Start()
	{
		closeButton.onClick = OnClosePopup;
		
	}
	
	protected override void OnActivate()
	{
		base.OnActivate();
	}

	public void Init() 
	{
		
		// The shop item is looked up by the node's weapon model id, so the ammo type, tier and
		// attack power shown are those of the model the node grants, which PurchaseSuccess later
		// adds to the inventory.
		WeaponShopItem weaponItem = Main.Instance.ShopData.storeConfig.FindItemById(mUpgradeNode.weaponModelId) as WeaponShopItem;
		WeaponData weaponData = weaponItem.GetWeaponData();
		
		WeaponData.AmmoType newAmmoType = weaponData.ammunitionBase;
		
		var colorStr = UIUtil.ToNGUIString(Main.Instance.Nui.colors.GetAmmoColor(newAmmoType));
		var ammoName = UIUtil.GetAmmoName(newAmmoType);
		var colorizedText = colorStr + ammoName + "[-]";
		ammoTypeLabel.text = colorizedText;
		ammoTipLabel.text =  Singleton<HdLocalizationManager>.Instance.Localize("loc_ammo_upgrade");
		var importantColorString = UIUtil.ToNGUIString(Main.Instance.Nui.colors.fontPositive);		
		var ColorizedValue = importantColorString + "+" + mUpgradeNode.powerAdd + "[-]";

		upgradeValue.text = Singleton<HdLocalizationManager>.Instance.Localize("loc_adds") + " " + ColorizedValue + " " + Singleton<HdLocalizationManager>.Instance.Localize("loc_damage");
		// Shows base attack followed by the added power in the positive colour, e.g. attack 120
		// and powerAdd 15 give 120 then a coloured " + 15".
		attackValue.text = weaponItem.attackPower + importantColorString + " + " + mUpgradeNode.powerAdd;
		var rpCostStr = UIUtil.FormatCurrencyString(mUpgradeNode.thirdCurrency, "rp", true);
		
		HdDebug.Assert(!string.IsNullOrEmpty(mUpgradeNode.weaponModelId), string.Format("Mention weapon model id for {0} tree , node {1}", mUpgradeNode.treeId, mUpgradeNode.nodeId));
		var itemRef = Main.Instance.ShopData.storeConfig.FindItemById(mUpgradeNode.weaponModelId) as WeaponShopItem;
		SetTexture(itemRef);
		closeButton.onClick = OnClosePopup;
		hcButton.onClick = OnHcButtonPressed;
		// Both buttons start hidden and are shown below only when their cost is above zero, so a
		// node with both costs at zero shows neither.
		hcButton.gameObject.SetActive(false);
		rpButton.gameObject.SetActive(false);
		
		// Until the tutorial flag is set, pressing rp sends the player to spec ops instead of
		// buying; GoToSpecOps sets the flag, so later presses buy.
		if(Main.Instance.PlayerInfo.stats.thirdCurrecyToSpecOpsTutorialShown)
			rpButton.onClick = OnRpButtonPressed;
		else
      		rpButton.onClick = () => {GoToSpecOps(); };	
		if (mUpgradeNode.hardCurrency > 0)
		{	
			hcButton.gameObject.SetActive(true);
			hcButton.SetText(UIUtil.FormatCurrencyIconFromFont("hard"), UIUtil.FormatValueForCurrency(mUpgradeNode.hardCurrency, "hard"));
		}
		
		if (mUpgradeNode.thirdCurrency > 0)
		{
			rpButton.gameObject.SetActive(true);
			rpButton.SetText(UIUtil.FormatCurrencyIconFromFont("rp"), UIUtil.FormatValueForCurrency(mUpgradeNode.thirdCurrency, "rp"));
			
		}

		// All backgrounds and the spec-op tip are hidden first so the switch turns on at most one;
		// ammo types other than PLP, HEI and HV get no background, and only HEI shows the spec-op
		// tip.
		Plasma2_BG.gameObject.SetActive(false);
		HEI_BG.gameObject.SetActive(false);
		HV_Bg.gameObject.SetActive(false);
		specOpButton.gameObject.SetActive(false);
		specOpButton.SetText(Singleton<HdLocalizationManager>.Instance.Localize("loc_unlock_spec_op_tip") + " : " + Singleton<HdLocalizationManager>.Instance.Localize("tier_name_"+weaponItem.tier));		
		switch (newAmmoType)
		{
			case WeaponData.AmmoType.PLP:			
				Plasma2_BG.gameObject.SetActive(true);				
				break;
			case WeaponData.AmmoType.HEI:
				HEI_BG.gameObject.SetActive(true);
				specOpButton.gameObject.SetActive(true);	
				break;
			case WeaponData.AmmoType.HV:
				HV_Bg.gameObject.SetActive(true);				
				break; 
		}
	}
	void GoToSpecOps() 
	{		
		Close();
		Main.Instance.Nui.OpenMissionsScreenSelectLTM();
		Main.Instance.PlayerInfo.stats.thirdCurrecyToSpecOpsTutorialShown = true;
	}

	/// <summary>
	/// If an UpgradeScreen is current, its third-currency upgrade button is shown again before the
	/// popup closes.
	/// </summary>
	void OnClosePopup()
	{
		if (Main.Instance.Nui.screen is UpgradeScreen)
		{
			(Main.Instance.Nui.screen as UpgradeScreen).upgradeUsingThirdCurrencyButton.gameObject.SetActive(true);
		}

		Close();
	}

	void OnRpButtonPressed()
	{

		if(TryRunUpgradeUsing3C())
			PurchaseSuccess();
		
	}

	/// <summary>
	/// Returns without a texture when the item has no image path; otherwise a WeaponTextureDownload
	/// prefab is loaded, parented under weaponTextureTransform and given the target texture and
	/// item.
	/// </summary>
	void SetTexture(BaseShopItem item)
	{
		if (string.IsNullOrEmpty(item.imageTexturePath))
		{
			return;
		}

		GameObject objTexture = Instantiate(Resources.Load("WeaponTextureDownload")) as GameObject;
		Util.SetParentAndReset(objTexture, weaponTextureTransform.gameObject);
		ItemTextureDownload textureDownload = objTexture.GetComponent<ItemTextureDownload>();
		textureDownload.Init(weaponTexture, item);
	}
	
	void OnHcButtonPressed()
	{
		if(TryRunUpgradeUsingHC())
			PurchaseSuccess();
	}
	
	/// <summary>
	/// The weapon held in the old weapon's range is removed before the node's model is added, and
	/// the save runs straight after, before any screen refresh.
	/// </summary>
	void PurchaseSuccess()
	{
		WeaponData weaponData = Main.Instance.Data.weapons[WeaponEntityId];
		
		var oldRangeType = weaponData.GetRange();
		
        Main.Instance.PlayerInfo.weapons.RemoveWeaponInInventoryOfRange(oldRangeType);

		HdDebug.Assert(!string.IsNullOrEmpty(mUpgradeNode.weaponModelId), string.Format("Missing weaponModelId for tree id {0} 3rd Currency node {1}", mUpgradeNode.treeId, mUpgradeNode.nodeId));
		Main.Instance.PlayerInfo.weapons.AddWeaponToInventory(mUpgradeNode.weaponModelId);
		
		Main.Instance.PlayerInfo.SaveImmediate();

		
		// Refresh steps run only when UpgradeScreen is current; connectors are cleared before the
		// lines for this tree are redrawn.
		if(Main.Instance.Nui.screen is UpgradeScreen)
		{
			(Main.Instance.Nui.screen as UpgradeScreen).SetWeaponModel();
			(Main.Instance.Nui.screen as UpgradeScreen).SelectNodeAfterThirdCurrencyUpdate(mUpgradeNode);
			(Main.Instance.Nui.screen as UpgradeScreen).RefreshNodeData();
			(Main.Instance.Nui.screen as UpgradeScreen).ClearConnectors();
			(Main.Instance.Nui.screen as UpgradeScreen).DrawConnectedLines(mUpgradeNode.treeId);
		}

		Close();
	}
	
	/// <summary>
	/// Returns true only when rp was enough and was spent. On a shortfall it returns false even if
	/// the hard currency offer later completes the purchase, because that callback calls
	/// PurchaseSuccess itself.
	/// </summary>
	private bool TryRunUpgradeUsing3C()
	{
		StatsSave.Controller stats = Main.Instance.PlayerInfo.stats;
		string currency = "rp";
		var curCurrencyValue = mUpgradeNode.thirdCurrency;
		var after = stats.MoneyDelta(currency, curCurrencyValue);
		// MoneyDelta's result is treated as the balance left after paying. Below zero means short,
		// and -after is the shortfall, e.g. -20 means 20 rp missing.
		bool enough = after >= 0;

		if (!enough) 
		{
			Zenmetor.SoundManager.ISoundEffect sfx = Zenmetor.SoundManager.SoundManager.Instance.GetEffect("upgrade_break_failure");
			if (sfx != null)
			{
				sfx.Play();
				sfx.Dispose();
			}
			
			WeaponShopItem weaponItem = Main.Instance.ShopData.GetWeaponShopItemByWeapon(mUpgradeNode.treeId);
			if(weaponItem != null)
			{
				// The rp balance is read when the offer is made, and the whole of it is spent in
				// the callback along with hcForThird hard currency.
				var rp = stats.rp;
				int hcForThird = stats.GetConvertCurrencyToHC(currency, -after, weaponItem.tier); 
				Main.Instance.Nui.ShowNotEnoughCurrencyButHC(currency, hcForThird, -after, 
					() => 
					{					
						if (stats.IsEnoughMoney("hard",  hcForThird))
						{
							stats.SpendMoney(currency, rp, mWeaponEntity + "_node" + mUpgradeNode.nodeId, "ammo_upgrade");
							stats.SpendMoney("hard",  hcForThird,  mWeaponEntity + "_node" + mUpgradeNode.nodeId , "ammo_upgrade");
							mUpgradeNode.RunUpgrade(mWeaponEntity);

							PurchaseSuccess();						
						}
						else
						{
							// If hard currency is not enough when the offer is accepted, the popup
							// closes and a hard-currency shortage notice is shown instead.
							Close();
							Main.Instance.Nui.ShowNotEnoughMoney("hard", hcForThird);
						}
					}, 
				this);
				return false;
			}
			
			// Reached only when no shop item is found for the tree, so no conversion is offered.
			Main.Instance.Nui.ShowNotEnoughMoney(currency, curCurrencyValue);
			return false;
		}

		stats.SpendMoney("rp", mUpgradeNode.thirdCurrency, mWeaponEntity + "_node" + mUpgradeNode.nodeId, "ammo_upgrade");
		mUpgradeNode.RunUpgrade(mWeaponEntity);
		return true;
	}

	/// <summary>
	/// Same flow as the rp path but without a conversion offer; on a shortfall the notice appears
	/// only if a shop item exists for the tree.
	/// </summary>
	private bool TryRunUpgradeUsingHC()
	{
		StatsSave.Controller stats = Main.Instance.PlayerInfo.stats;
		string currency = "hard";
		var curCurrencyValue = mUpgradeNode.hardCurrency;
		var after = stats.MoneyDelta(currency, curCurrencyValue);
		bool enough = after >= 0;

		if (!enough)
		{
			Zenmetor.SoundManager.ISoundEffect sfx = Zenmetor.SoundManager.SoundManager.Instance.GetEffect("upgrade_break_failure");
			if (sfx != null)
			{
				sfx.Play();
				sfx.Dispose();
			}

			WeaponShopItem weaponItem = Main.Instance.ShopData.GetWeaponShopItemByWeapon(mUpgradeNode.treeId);
			if (weaponItem != null)
			{
				Main.Instance.Nui.ShowNotEnoughMoney(currency, curCurrencyValue); 				
			}

			return false;
		}

		stats.SpendMoney("hard", mUpgradeNode.hardCurrency, mWeaponEntity + "_node" + mUpgradeNode.nodeId, "ammo_upgrade");
		mUpgradeNode.RunUpgrade(mWeaponEntity);
		return true;
	}
}
