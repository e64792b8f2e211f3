/*
 * Base condition that holds its data: Start, Update and Destroy do nothing and IsMet returns true,
 * so a subclass overrides only the hooks it needs.
 */
using UnityEngine;

//============================================

public class HdEventCondition
{
    public HdEventCondition( HdEventConditionData data )
    {
        mData = data;
    }

    virtual public void Start() { }

    virtual public void Update( float deltaTime ) { }

    virtual public void Destroy() { }

    //Met
    virtual public bool IsMet() { return true; }


    // Readonly
    public HdEventConditionData Data { get { return mData; } }


    protected HdEventConditionData mData;
}
