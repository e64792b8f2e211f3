/*
 * Holds the text and the comma-separated property names for a DebugPropertyMessage action, reads
 * them from its node's attributes, and creates the run-time action that uses them.
 */
using UnityEngine;
using System.Xml;

//============================================
// DebugPropertyMessage: text="Score is" properties="score,lives".

public class HdEventActionDebugPropertyMessageData : HdEventActionData
{
    public static HdEventActionDebugPropertyMessageData Creator()
    {
        // ScriptableObject.CreateInstance is used because ScriptableObjects are not made with new.
        return ScriptableObject.CreateInstance<HdEventActionDebugPropertyMessageData>();
    }

    public override HdEventAction CreateRunTimeEntity()
    {
        return new HdEventActionDebugPropertyMessage( this );
    }

    public override void ParseNode( XmlNode node )
    {
        base.ParseNode( node );

        m_text = HdXmlUtils.GetString( node, "text" );
        m_properties = HdXmlUtils.GetString( node, "properties" );
    }

    /// <summary>
    /// The static name lets a factory match the type without an instance, and Type returns the same
    /// string.
    /// </summary>
    public static string TypeName { get { return "DebugPropertyMessage"; } }

    public override string Type { get { return TypeName; } }

    public string Text { get { return m_text; } }
    public string Properties { get { return m_properties; } }

    [SerializeField] protected string m_text;
    [SerializeField] protected string m_properties;
}
