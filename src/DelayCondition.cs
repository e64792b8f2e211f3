/*
 * Waits a random time before reporting itself met: Start resets the clock and picks a target
 * between the data's delay bounds, Update accumulates frame time, and IsMet compares the two.
 */
using UnityEngine;

//--------------------------------------------------------------------------------------------------
public class DelayCondition : HdEventCondition
{
	//----------------------------------------------------------------------------------------------
	public DelayCondition(DelayConditionData data) : base(data)
	{
	}
	
	//----------------------------------------------------------------------------------------------
	public override void Start()
	{
		mCurrentTime = 0.0f;
		mTargetTime = Random.Range(((DelayConditionData)mData).MinDelay, ((DelayConditionData)mData).MaxDelay);
	}
	
	public override void Update(float deltaTime)
	{
		base.Update(deltaTime);
		
		mCurrentTime += deltaTime;
	}
	
	public override void Destroy()
	{
	}
	
	//----------------------------------------------------------------------------------------------
	public override bool IsMet()
	{
		// Reaching the target exactly counts as met, so a zero delay is met at once after Start.
		if(mCurrentTime >= mTargetTime)
		{
			return true;
		}
		return false;
	}
	
	private float mCurrentTime = 0.0f;
	private float mTargetTime = 0.0f;
}
