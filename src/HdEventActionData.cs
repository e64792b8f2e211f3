using UnityEngine;
using System.Xml;

//============================================
// Settings of one action, read from an event file; the factory creates it by type name.

public abstract class HdEventActionData : ScriptableObject
{
    //Read XML, for command in event file
    public virtual void ParseNode( XmlNode node ) { }

    public abstract HdEventAction CreateRunTimeEntity();

    public abstract string Type { get; }

    // The event that holds this action
    public HdEventData Owner { get; set; }
}
