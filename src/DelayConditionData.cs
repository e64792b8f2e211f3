using UnityEngine;
using System.Xml;
//------------------------------------------------------
public class DelayConditionData : HdEventConditionData
{
	public DelayConditionData() 
	{
	    SharedInit();
	}
	
	public static DelayConditionData Creator()
	{
		// Instances come from ScriptableObject.CreateInstance, which still runs the constructor
		// and so SharedInit.
		return ScriptableObject.CreateInstance<DelayConditionData>();
	}
	
	public override HdEventCondition CreateRunTimeEntity()
	{
		return new DelayCondition(this);
	}

	//Read XML, for command in event file
	public override void ParseNode(XmlNode node)
	{
	    base.ParseNode(node);

	    // The "time" attribute holds both bounds; the written form is "min,max", so one value per
	    // bound is expected.
	    HdXmlUtils.GetFloatRange(node, "time", out m_MinDelay, out m_MaxDelay);
	}

	//Write back to XML, for saving event file
	public override XmlNode EmitXml(XmlDocument xmlDoc)
	{
	    XmlNode xmlNode = EmitXmlCommon(xmlDoc);
		
	    // Bounds are written in the invariant culture and joined with a comma, to match what
	    // GetFloatRange reads back in ParseNode.
	    HdXmlUtils.AddItem(xmlNode, xmlDoc, "time", m_MinDelay.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + m_MaxDelay.ToString(System.Globalization.CultureInfo.InvariantCulture));	
	
	    return xmlNode;
	}

	public override string GetDebugText()
	{
		return string.Empty;
	}

	public static string TypeName 
	{
		get
		{
			// This string names the condition type in event files, so changing it affects loading
			// and saving.
			return "Delay";
		}
	}
	
	public override string Type 
	{
		get
		{
			return TypeName;
		}
	}
	
	public float MinDelay 
	{
		get
		{
			return m_MinDelay;
		}
		set
		{
			m_MinDelay = value;
		}
	}
	
	public float MaxDelay 
	{
		get
		{
			return m_MaxDelay;
		}
		set
		{
			m_MaxDelay = value;
		}
	}
	
	[SerializeField]protected float m_MinDelay;
	[SerializeField]protected float m_MaxDelay;
	
	private void SharedInit()
	{
	   m_MinDelay = 0;
	   m_MaxDelay = 0;
	}
}
