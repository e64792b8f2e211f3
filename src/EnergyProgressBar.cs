/*
 * Snaps the base bar width to a whole number of energy blocks.
 */
using UnityEngine;

public class EnergyProgressBar : UIProgressBarWithBack
{
	public float energyBlockWidth = 10f;

	public override float GetBarWidth() {
		float result = base.GetBarWidth();
		// With a base width of 37 and a block width of 10, 3.7 rounds to 4 blocks, so the bar is
		// 40 wide.
		return Mathf.Round(result / energyBlockWidth) * energyBlockWidth;
	}
}
