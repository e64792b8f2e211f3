/*
 * Owns an event tree whose data is loaded from XML into a root HdEventData; Reset builds a live
 * HdEvent hierarchy from that data, and Update then advances it each frame. Construction creates
 * the condition and action factories and registers the built-in types, so the factories exist
 * before any parsing, and each data node is handed this manager when created. Update does nothing
 * until Reset has run.
 */
using System.Xml;
using UnityEngine;

public class HdEventManager
{
    private HdEvent m_rootEvent;
    private HdEventData m_rootEventData;

    private HdEventConditionFactory m_conditionFactory;
    private HdEventActionFactory m_actionFactory;

    private HdEventPropertyManager m_propertyManager;

    public HdEventManager()
    {
        m_rootEventData = null;
        m_rootEvent = null;

        InternalInit();
    }

    public HdEventManager(HdEventData rootEventData)
    {
        m_rootEventData = rootEventData;

        InternalInit();
    }

    public void LoadFromXml(XmlNode node)
    {
        m_rootEventData = new HdEventData(this);
        m_rootEvent = null;

        // Every child node except comments becomes one HdEventData appended to the root in
        // document order; the previous root data is discarded, and the live tree stays cleared
        // until Reset.
        for (XmlNode it = node.FirstChild; it != null; it = it.NextSibling)
        {
            if (it.NodeType == XmlNodeType.Comment)
            {
                continue;
            }
            HdEventData data = new HdEventData(this);
            data.ParseNode(it);

            m_rootEventData.PushBack(data);
        }
    }

    public void Update(float deltaTime)
    {
        if (m_rootEvent != null) 
        {
            m_rootEvent.Update(deltaTime);
        }
        
        DebugRender();
    }

    public void Reset()
    {
        // Reset also replaces the property manager, so properties held before are dropped along
        // with the old tree.
        m_rootEvent = new HdEvent();
        m_rootEvent.CreateHierarchy(m_rootEventData);

        m_propertyManager = new HdEventPropertyManager();
    }

    public HdEvent RootEvent
    {
        get { return m_rootEvent; }
    }

    public HdEventConditionFactory ConditionFactory
    {
        get { return m_conditionFactory; }
    }

    public HdEventActionFactory ActionFactory
    {
        get { return m_actionFactory; }
    }

    public HdEventPropertyManager PropertyManager
    {
        get { return m_propertyManager; }
    }

    private void DebugRender()
    {

    }

    private void InternalInit()
    {
        m_conditionFactory = new HdEventConditionFactory();
        m_actionFactory = new HdEventActionFactory();

        // Each type is registered once here; registering the same condition name a second time
        // would trip the factory's duplicate assert.
        m_conditionFactory.Register(DelayConditionData.TypeName, DelayConditionData.Creator);
        m_conditionFactory.Register(HdEventConditionComparePropertyData.TypeName, HdEventConditionComparePropertyData.Creator);
        m_actionFactory.Register(HdEventActionSetPropertyData.TypeName, HdEventActionSetPropertyData.Creator);
        m_actionFactory.Register(HdEventActionIncrementPropertyData.TypeName, HdEventActionIncrementPropertyData.Creator);
        m_actionFactory.Register(HdEventActionDecrementPropertyData.TypeName, HdEventActionDecrementPropertyData.Creator);
        m_actionFactory.Register(HdEventActionDebugPropertyMessageData.TypeName, HdEventActionDebugPropertyMessageData.Creator);

        m_propertyManager = new HdEventPropertyManager();
    }
}
