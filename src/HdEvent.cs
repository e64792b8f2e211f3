/*
 * Runs a tree of events that mirrors an HdEventData tree node for node. Each call to Update can
 * move a node through several states, because each check sees the state the previous check set. A
 * node's children get no updates until it is Done, so a whole subtree stays idle until its parent
 * finishes.
 */
using System.Collections.Generic;

//============================================
// The live event tree. An event waits until all its conditions are met, then runs its actions until
// each reports it is finished; only then do its child events start waiting on theirs.

public class HdEvent : BasicTree<HdEvent>
{
    public enum eState
    {
        Waiting,
        Running,
        Done,
    }

    public HdEvent()
    {
        m_state = eState.Waiting;
        m_conditions = null;
        m_actions = new List<HdEventAction>();
    }

    /// <summary>
    /// Builds the run-time nodes recursively, one per data child, in sibling order. Conditions and
    /// actions are only made later, when the node is updated.
    /// </summary>
    public void CreateHierarchy( HdEventData data )
    {
        m_data = data;

        for ( HdEventData childData = data.FirstChild; childData != null; childData = childData.NextSibling )
        {
            HdEvent child = new HdEvent();
            child.CreateHierarchy( childData );
            PushBack( child );
        }
    }

    public void Update( float deltaTime )
    {
        // These checks are not exclusive. An event whose conditions are met in this call starts
        // its actions in the same call. An event with no actions also becomes Done and updates its
        // children at once.
        if ( m_state == eState.Waiting )
        {
            UpdateConditions( deltaTime );
        }

        if ( m_state == eState.Running )
        {
            UpdateActions( deltaTime );
        }

        if ( m_state == eState.Done )
        {
            for ( HdEvent child = FirstChild; child != null; child = child.NextSibling )
            {
                child.Update( deltaTime );
            }
        }
    }

    private void UpdateConditions( float deltaTime )
    {
        // Conditions start when the event starts waiting, so a delay counts from then.
        if ( m_conditions == null )
        {
            m_conditions = new List<HdEventCondition>();
            foreach ( HdEventConditionData conditionData in m_data.Conditions )
            {
                HdEventCondition condition = conditionData.CreateRunTimeEntity();
                condition.Start();
                m_conditions.Add( condition );
            }
        }

        // Every condition gets its Update even after one fails, because met is combined with &=
        // and the loop doesn't stop early. An event with no conditions starts on its first update.
        bool met = true;
        foreach ( HdEventCondition condition in m_conditions )
        {
            condition.Update( deltaTime );
            met &= condition.IsMet();
        }

        if ( !met )
        {
            return;
        }

        foreach ( HdEventCondition condition in m_conditions )
        {
            condition.Destroy();
        }

        foreach ( HdEventActionData actionData in m_data.Actions )
        {
            HdEventAction action = actionData.CreateRunTimeEntity();
            action.Start();
            m_actions.Add( action );
        }
        m_state = eState.Running;
    }

    private void UpdateActions( float deltaTime )
    {
        // Walks backwards so that RemoveAt doesn't skip the action after a removed one.
        for ( int i = m_actions.Count - 1; i >= 0; --i )
        {
            if ( m_actions[i].Update( deltaTime ) )
            {
                m_actions[i].Destroy();
                m_actions.RemoveAt( i );
            }
        }

        if ( m_actions.Count == 0 )
        {
            m_state = eState.Done;
        }
    }

    // Readonly
    public eState State { get { return m_state; } }
    public HdEventData Data { get { return m_data; } }


    private HdEventData m_data;
    private eState m_state;
    private List<HdEventCondition> m_conditions;
    private List<HdEventAction> m_actions;
}
