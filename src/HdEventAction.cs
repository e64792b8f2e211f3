/*
 * Base of a run-time action. The owning event calls Start once, then Update each frame until it
 * returns true, then Destroy. The base Update finishes at once.
 */
using UnityEngine;

//============================================

public class HdEventAction
{
    public HdEventAction( HdEventActionData data )
    {
        mData = data;
    }

    virtual public void Start() { }

    // Returns true once the action is finished
    virtual public bool Update( float deltaTime ) { return true; }

    virtual public void Destroy() { }


    // Readonly
    public HdEventActionData Data { get { return mData; } }


    protected HdEventActionData mData;
}
