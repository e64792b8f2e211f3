/*
 * Raises a named property once, in Start, by handing the name and the unparsed value text to the
 * owner's property manager. Update does nothing and always returns true.
 */
using UnityEngine;


public class HdEventActionIncrementProperty : HdEventAction
{
    public HdEventActionIncrementProperty( HdEventActionIncrementPropertyData data ) : base( data ) { }

    public override void Start()
    {
        HdEventActionIncrementPropertyData data = mData as HdEventActionIncrementPropertyData;

        string name = data.Name;
        string value = data.Value;
        
        data.Owner.Manager.PropertyManager.IncrementProperty( name, value );
    }

    public override bool Update(float deltaTime)
    {
        return true;
    }

    public override void Destroy() { }
}
