using UnityEngine;
using System.Xml;

//============================================
// Base of the actions that change a property by a value: name="score" value="5".

public abstract class HdEventActionPropertyValueData : HdEventActionData
{
    public override void ParseNode( XmlNode node )
    {
        base.ParseNode( node );

        m_name = HdXmlUtils.GetString( node, "name" );
        m_value = HdXmlUtils.GetString( node, "value" );
    }

    public string Name { get { return m_name; } }
    public string Value { get { return m_value; } }

    [SerializeField] protected string m_name;
    [SerializeField] protected string m_value;
}
