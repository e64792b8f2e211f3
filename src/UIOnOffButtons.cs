/*
 * Makes two buttons act as one on/off switch: each change to Toggle swaps their positions and
 * labels. Awake records both starting positions as the two slots, and only the "OffButton" child's
 * click flips the state.
 */
using UnityEngine;



public class UIOnOffButtons : MonoBehaviour
{
	private UISimpleButton OnButton;

	private UISimpleButton OffButton;

	private bool _toggle;

	private Vector3 _onSlot;

	private Vector3 _offSlot;

	public bool Toggle
	{
		get
		{
			return _toggle;
		}
		set
		{
			// Needs Awake to have run first, because UpdateToggle uses the buttons found there.
			_toggle = value;
			UpdateToggle();
		}
	}

	private void Awake()
	{
		OnButton = base.transform.Find("OnButton").GetComponent<UISimpleButton>();
		OffButton = base.transform.Find("OffButton").GetComponent<UISimpleButton>();
		_onSlot = OnButton.transform.localPosition;
		_offSlot = OffButton.transform.localPosition;
		OffButton.onClick += delegate () {
			Toggle = !Toggle;
		};
	}

	private void Start()
	{
		UpdateToggle();
	}

	private void UpdateToggle()
	{
		// True leaves each button at its starting slot; false swaps them.
		OnButton.transform.localPosition = (_toggle ? _onSlot : _offSlot);
		OffButton.transform.localPosition = (_toggle ? _offSlot : _onSlot);
		string onText = "ON";
		string offText = "OFF";
		OnButton.SetText(_toggle ? onText : offText);
		OffButton.SetText(_toggle ? offText : onText);
	}
}
