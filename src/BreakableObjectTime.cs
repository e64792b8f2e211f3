/*
 * Times how long a breakable object has been active, swaps its skinned mesh materials to a
 * dissolve shader after a hide delay, and deactivates the object once the dissolve time has
 * passed. OnEnable resets the timer and material, so a reused object starts over. LateUpdate runs
 * in two phases with the timer restarted between them.
 */
using UnityEngine;


public class BreakableObjectTime : MonoBehaviour{
	
	void Start()
	{
		mDissolveStarted = false;
		mHideTime = Main.Instance.Settings.GetFloat("hide_breakables").Value;
		mDissolveTime = Main.Instance.Settings.GetFloat("dissolve_time").Value;
	}
	void OnEnable()
	{
		mTime = 0;
		mDissolveStarted = false;
		SkinnedMeshRenderer[] smr = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(SkinnedMeshRenderer m in smr)
		{
			m.material = Scene.inst.TryGetCharacterMaterial("EnemyEndoLow");
		}
	}
	void LateUpdate () 
	{
		mTime += Time.deltaTime;
		if(mTime > mHideTime && !mDissolveStarted)
		{
			//dissolve then hide
			SkinnedMeshRenderer[] smr = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach(SkinnedMeshRenderer m in smr)
			{
				m.material.shader  = Main.Instance.Visual.characterDissolveShader;
				m.material.SetTexture("_Noise", Main.Instance.Visual.noiseTexture);
				m.material.SetFloat("_Time0", Time.timeSinceLevelLoad);
				m.material.SetFloat("_Time1", Time.timeSinceLevelLoad + mDissolveTime);
				m.material.SetColor("_BorderColor", new Color(0.25f,0.25f,0.75f,0));
			}
			mDissolveStarted = true;
			// The timer restarts so the second phase measures only the dissolve; with hide 5 and
			// dissolve 2, the object deactivates a little after 7 seconds.
			mTime = 0;
		}
		if(mDissolveStarted && mTime > mDissolveTime)
		{
			gameObject.SetActive(false);
		}
	}
	public float ElapsedTime 
	{
		get
		{
			return mTime;
		}
	}
	private float mTime;
	private float mHideTime;
	private float mDissolveTime;
	private bool mDissolveStarted;
}
