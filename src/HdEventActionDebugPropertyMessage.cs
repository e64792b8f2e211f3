/*
 * Sends a debug message when the action starts, handing the data's text and properties string
 * unchanged to the owner's property manager. It keeps no state, and Update does no work and
 * returns true on every call.
 */
using UnityEngine;



public class HdEventActionDebugPropertyMessage : HdEventAction
{
    public HdEventActionDebugPropertyMessage( HdEventActionDebugPropertyMessageData data ) : base( data ) { }

    public override void Start()
    {
        HdEventActionDebugPropertyMessageData data = mData as HdEventActionDebugPropertyMessageData;

        // get text
        string aMessage = data.Text;

        //pass the properties string to the manager
        string aProperties = data.Properties;

        // log message
        data.Owner.Manager.PropertyManager.DebugMessage( aMessage, aProperties );
    }


    public override bool Update(float deltaTime)
    {
        return true;
    }

    public override void Destroy() { }
}
