using UnityEngine;

/// <summary>
/// Play has no sound logic in either branch, so the fields have no effect.
/// </summary>
public class PlaySound : UniversalAction
{
	public string sound = string.Empty;
    public bool loop;
	public bool is3d;
	
	protected override void Play() {
		if (is3d) {
		}
		else {
		}
	}
}
