using System.Collections.Generic;
using System.Xml;

//============================================
// One event of an event file: its conditions, its actions and its child events.
//
// <event name="start">
//     <condition type="Delay" time="0.5,1"/>
//     <action type="SetProperty" name="score" value="5"/>
//     <event name="next"> ... </event>
// </event>

public class HdEventData : BasicTree<HdEventData>
{
    public HdEventData( HdEventManager manager )
    {
        m_manager = manager;
        m_name = string.Empty;
        m_conditions = new List<HdEventConditionData>();
        m_actions = new List<HdEventActionData>();
    }

    /// <summary>
    /// A condition or action of a type the factories do not know is reported by the factory and left out.
    /// </summary>
    public void ParseNode( XmlNode node )
    {
        m_name = HdXmlUtils.GetString( node, "name" );

        for ( XmlNode it = node.FirstChild; it != null; it = it.NextSibling )
        {
            switch ( it.Name )
            {
                case "condition":
                    HdEventConditionData condition = m_manager.ConditionFactory.Create( HdXmlUtils.GetString( it, "type" ) );
                    if ( condition != null )
                    {
                        condition.Owner = this;
                        condition.ParseNode( it );
                        m_conditions.Add( condition );
                    }
                    break;

                case "action":
                    HdEventActionData action = m_manager.ActionFactory.Create( HdXmlUtils.GetString( it, "type" ) );
                    if ( action != null )
                    {
                        action.Owner = this;
                        action.ParseNode( it );
                        m_actions.Add( action );
                    }
                    break;

                case "event":
                    HdEventData child = new HdEventData( m_manager );
                    child.ParseNode( it );
                    PushBack( child );
                    break;
            }
        }
    }

    // Readonly
    public HdEventManager Manager { get { return m_manager; } }
    public string Name { get { return m_name; } }
    public List<HdEventConditionData> Conditions { get { return m_conditions; } }
    public List<HdEventActionData> Actions { get { return m_actions; } }


    private HdEventManager m_manager;
    private string m_name;
    private List<HdEventConditionData> m_conditions;
    private List<HdEventActionData> m_actions;
}
