/*
 * Holds the UI color palette as inspector-editable fields, with defaults set in the initializers.
 * Two lookups map values to colors. GetTierColor wraps tier numbers around the tiers array.
 * GetAmmoColor folds six ammo types into three colors and falls back to white.
 */
using UnityEngine;

public class UIColors : MonoBehaviour
{
	/// <summary>
	/// This array must hold at least one color for any tier of 0 or more, because GetTierColor
	/// takes the tier modulo its length.
	/// </summary>
	public Color[] tiers;

	public Color energyColor = Color.cyan;

	public Color mainButtonNormal = new Color(0.61960787f, 0.61960787f, 0.61960787f, 1f);

	public Color mainButtonPositive = new Color(0.18431373f, 0.5254902f, 0.3254902f, 1f);

	public Color mainButtonNegative = Color.red;

	/// <summary>
	/// Uses the same RGB as mainButtonNormal, but with alpha 0.3 instead of 1.
	/// </summary>
	public Color mainButtonDisabled = new Color(0.61960787f, 0.61960787f, 0.61960787f, 0.3f);

	public Color mainButtonMisc = Color.yellow;

	public Color mainButtonSwap = Color.blue;

	public Color mainButtonGold = Color.yellow;

	public Color mainButton3C = Color.gray;

	public Color statsPositive = new Color(0.4627451f, 0.9254902f, 0.54509807f, 1f);

	public Color statsNegative = new Color(0.7921569f, 0.24313726f, 0.24705882f, 1f);

	public Color statsBlue = new Color(0.12156863f, 0.6627451f, 0.85490197f, 1f);

	public Color settingKnobOn = Color.red;

	public Color settingKnobOff = Color.green;

	public Color settingSound = Color.cyan;

	public Color settingMusic = Color.green;

	public Color settingSensitivity = Color.yellow;

	public Color fontText = Color.white;

	public Color fontHeading1 = Color.white;

	public Color fontHighlight = Color.white;

	public Color fontPositive = Color.white;

	public Color fontNegative = Color.white;

	public Color fontHC = Color.white;

	public Color fontSC = Color.white;

	public Color fontTC = Color.white;

	public Color fontGold = Color.yellow;

	public Color plasmaPlus = Color.white;

	/// <summary>
	/// GetAmmoColor reads HEI, HV and plasmaPlus, not HEIColor, DUColor or PlasmaColor below.
	/// </summary>
	public Color HEI = Color.white;

	public Color HV = Color.white;

	public Color violetColor = new Color(0.58431375f, 0.34509805f, 0.92156863f, 1f);

	public Color dullGreen = new Color(0f, 0.5f, 0f, 0.4f);

	public Color rareMissionColor = new Color(0.9647059f, 0.7372549f, 0.023529412f, 1f);

	public Color challengeMissionColor = new Color(0.70980394f, 0.34901962f, 1f, 1f);

	public Color lockedColor = new Color(1f, 0f, 0f, 1f);

	public Color storePositive = Color.cyan;

	public Color HEIColor = new Color(1f, 0.40392157f, 0f, 1f);

	public Color DUColor = new Color(0.99215686f, 0.7254902f, 0.011764706f, 1f);

	public Color PlasmaColor = new Color(0.68235296f, 0.34509805f, 1f, 1f);

	public Color upgradeDone = new Color(0.53333336f, 0.53333336f, 0.53333336f, 1f);

	public Color activeColor = new Color(0f, 1f, 0.7529412f, 1f);

	public Color ultraRareColor = new Color(0.99215686f, 0.9843137f, 0.15294118f, 1f);

	public Color GetTierColor(int tier)
	{
		// A negative tier returns fully transparent black, and other tiers wrap around the array.
		// With four tier colors, tier 4 gives tiers[0] and tier 5 gives tiers[1].
		if (tier < 0)
		{
			return new Color(0f, 0f, 0f, 0f);
		}
		return this.tiers[tier % this.tiers.Length];
	}

	public Color GetAmmoColor(WeaponData.AmmoType ammoType)
	{
		// White is the result for any ammo type not listed. PLM and PLP share plasmaPlus, DU and
		// HEI share HEI, and ELE and HV share HV.
		Color result = Color.white;
		switch (ammoType)
		{
		case WeaponData.AmmoType.PLM:
			result = this.plasmaPlus;
			break;
		case WeaponData.AmmoType.PLP:
			result = this.plasmaPlus;
			break;
		case WeaponData.AmmoType.DU:
			result = this.HEI;
			break;
		case WeaponData.AmmoType.HEI:
			result = this.HEI;
			break;
		case WeaponData.AmmoType.ELE:
			result = this.HV;
			break;
		case WeaponData.AmmoType.HV:
			result = this.HV;
			break;
		}
		return result;
	}
}
