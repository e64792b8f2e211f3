/*
 * Lowers a named property once, in Start, by passing the name and the value, still as text, to the
 * owner's property manager. Update does nothing and returns true on every call.
 */
using UnityEngine;


public class HdEventActionDecrementProperty : HdEventAction
{
    public HdEventActionDecrementProperty( HdEventActionDecrementPropertyData data ) : base( data ) { }

    public override void Start()
    {
        HdEventActionDecrementPropertyData data = mData as HdEventActionDecrementPropertyData;

        string name = data.Name;
        string value = data.Value;
        
        data.Owner.Manager.PropertyManager.DecrementProperty( name, value );
    }

    public override bool Update(float deltaTime)
    {
        return true;
    }

    public override void Destroy() { }
}
