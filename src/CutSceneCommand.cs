/*
 * Abstract cut-scene step: subclasses implement Next and may override the Begin and End hooks.
 */
using UnityEngine;

public abstract class CutSceneCommand : MonoBehaviourExt {
	public abstract bool Next ();
	public virtual void Begin () {}
	public virtual void End () {}
}
