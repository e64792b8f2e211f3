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

    /// <summary>
    /// The event that holds this action. An action loaded on its own, as an asset, runs against an
    /// event manager of its own.
    /// </summary>
    public HdEventData Owner
    {
        get
        {
            if ( m_owner == null )
            {
                m_owner = new HdEventData( new HdEventManager() );
            }
            return m_owner;
        }
        set { m_owner = value; }
    }

    private HdEventData m_owner;
}
