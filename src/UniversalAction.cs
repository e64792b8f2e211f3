/*
 * Routes three triggers to the subclass's Play: OnActivate, a cutscene's Begin, and OnEffect.
 */
using UnityEngine;

public abstract class UniversalAction : CutSceneCommand
{
	void OnActivate() { // master
		// Play is skipped here when a CutSceneTrack or Effect is among the parents, leaving it to
		// Begin or OnEffect.
		if (!Util.FindComponentInParents<CutSceneTrack>(this.gameObject) &&
			!Util.FindComponentInParents<Effect>(this.gameObject)) {
				Play();
		}
	}
	public override void Begin() { // slave, cutscene
		Play();
	}
	
	public override bool Next() { 
        return false;
    }
	private void OnEffect() { // slave, effect
		Play();
	}
	protected abstract void Play();
}
