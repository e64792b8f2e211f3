using UnityEngine;
using System.Xml;

//============================================
// Settings of one condition, read from an event file; the factory creates it by type name.

public abstract class HdEventConditionData : ScriptableObject
{
    //Read XML, for command in event file
    public virtual void ParseNode( XmlNode node ) { }

    //Write back to XML, for saving event file
    public abstract XmlNode EmitXml( XmlDocument xmlDoc );

    /// <summary>
    /// The condition's own node, named "condition" and carrying its type.
    /// </summary>
    protected XmlNode EmitXmlCommon( XmlDocument xmlDoc )
    {
        XmlNode xmlNode = xmlDoc.CreateElement( "condition" );
        HdXmlUtils.AddItem( xmlNode, xmlDoc, "type", Type );
        return xmlNode;
    }

    public abstract HdEventCondition CreateRunTimeEntity();

    public virtual string GetDebugText() { return Type; }

    public abstract string Type { get; }

    // The event that holds this condition
    public HdEventData Owner { get; set; }
}
