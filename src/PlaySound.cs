using UnityEngine;
using Zenmetor.SoundManager;

/// <summary>
/// Plays the named sound through the sound manager; a looping one keeps playing on its own instance.
/// The sound manager has no 3D sound, so is3d changes nothing.
/// </summary>
public class PlaySound : UniversalAction
{
	public string sound = string.Empty;
    public bool loop;
	public bool is3d;
	
	protected override void Play() {
		ISoundEffect effect = SoundManager.Instance.GetEffect(sound);
		if (effect != null && loop) {
			ISoundEffectInstance instance = effect.SpawnInstance();
			instance.loop = true;
			instance.Play();
		}
		else if (effect != null) {
			effect.Play();
		}
	}
}
