/*
 * Enemy cover variant that reinitialises only while the application is playing and reports a 75%
 * white colour.
 */
using UnityEngine;

public class HeavyEnemyCover : EnemyCover {
	protected override void Awake () {
		base.Awake();
	}

	protected override void OnDestroy () {
		base.OnDestroy();
	}

	protected override void ReInit () {
		if (Application.isPlaying)
			base.ReInit();
	}

	protected override Color GetColor () {
		return Color.white * 0.75f;
	}
}
