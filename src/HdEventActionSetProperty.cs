/*
 * Assigns a named property once, in Start, by passing the name and the value, still as text, to
 * the owner's property manager. Update does no work and always returns true.
 */
using UnityEngine;


public class HdEventActionSetProperty : HdEventAction
{
    public HdEventActionSetProperty( HdEventActionSetPropertyData data ) : base( data ) { }

    public override void Start()
    {
        HdEventActionSetPropertyData data = mData as HdEventActionSetPropertyData;

        string name = data.Name;
        string value = data.Value;
        
        data.Owner.Manager.PropertyManager.SetProperty( name, value );
    }

    public override bool Update(float deltaTime)
    {
        return true;
    }

    public override void Destroy() { }
}
