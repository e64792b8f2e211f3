/*
 * Holds a CompareProperty condition's settings. It reads them from a node, writes them back under
 * the same names, and creates the run-time condition.
 */
using UnityEngine;
using System.Xml;

//============================================
// Compares a named property with a value, e.g. property="score" comparison="GreaterThan" value="3".

public class HdEventConditionComparePropertyData : HdEventConditionData
{
    public static HdEventConditionComparePropertyData Creator()
    {
        return ScriptableObject.CreateInstance<HdEventConditionComparePropertyData>();
    }

    public override HdEventCondition CreateRunTimeEntity()
    {
        return new HdEventConditionCompareProperty( this );
    }

    public override void ParseNode( XmlNode node )
    {
        base.ParseNode( node );

        m_property = HdXmlUtils.GetString( node, "property" );
        m_value = HdXmlUtils.GetString( node, "value" );
        // A missing comparison attribute falls back to EqualTo's name, so a node with only
        // property and value tests for equality.
        EnumUtils.stringToEnum( HdXmlUtils.GetString( node, "comparison", HdMaths.Comparison.EqualTo.ToString() ), out m_comparison );
    }

    public override XmlNode EmitXml( XmlDocument xmlDoc )
    {
        // The common node already carries the type, and the three items written here use the names
        // ParseNode reads, so the output can be parsed back.
        XmlNode xmlNode = EmitXmlCommon( xmlDoc );
        HdXmlUtils.AddItem( xmlNode, xmlDoc, "property", m_property );
        HdXmlUtils.AddItem( xmlNode, xmlDoc, "comparison", m_comparison.ToString() );
        HdXmlUtils.AddItem( xmlNode, xmlDoc, "value", m_value );
        return xmlNode;
    }

    public override string GetDebugText()
    {
        // Joins the property, the symbol HdMaths gives for the comparison, and the value, with
        // single spaces between them.
        return string.Format( "{0} {1} {2}", m_property, HdMaths.getComparisonSysmbol( m_comparison ), m_value );
    }

    public static string TypeName { get { return "CompareProperty"; } }

    public override string Type { get { return TypeName; } }

    public string Property { get { return m_property; } }
    public HdMaths.Comparison Comparison { get { return m_comparison; } }
    public string Value { get { return m_value; } }

    [SerializeField] protected string m_property;
    [SerializeField] protected HdMaths.Comparison m_comparison;
    [SerializeField] protected string m_value;
}
