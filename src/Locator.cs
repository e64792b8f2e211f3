using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Abstract base class for locators. A typical example of a locator system is the enemy path finding network.
/// </summary>
public abstract class Locator : MonoBehaviourExt
{
    public string tags;
    public Locator[] connectors;
    public float waitTime;
    
    // initialization
    protected virtual void Awake()
    {
        InitialiseTags();
        InitialiseStage();
    }

    /// <summary>
    /// Database creation time activation
    /// </summary>
    public void ExternalInitialize()
    {
        InitialiseTags();
        InitialiseStage();
    }
    
    public bool HasFreeConnectors()
    {
        // An empty connector array means no route onward, so nothing is free.
        if (connectors.Length == 0)
        {
            return false;
        }
        
        foreach (Locator connector in connectors)
        {
            if (connector.IsFreeToOccupy())
            {
                return true;
            }
        }
        
        return false;
    }

    public abstract bool IsFreeToOccupy();

    /// <summary>
    /// Rebuilds the hashes at once, since ContainsTag reads only the hashes, never the string.
    /// </summary>
    public void SetTags(string[] tags)
    {
        this.tags = string.Join(",", tags);
        InitialiseTags();
    }
    
    /// <summary>
    /// Overrides the stage found from StageId until Awake or ExternalInitialize runs again.
    /// </summary>
    public void SetStage(int stageId)
    {
        m_stage = stageId;
    }
    
    public int Stage
    {
        get { return m_stage; }
    }    

    public int[] TagHashes
    {
        get { return m_tagHashes; }
    }

    public string Tags
    {
        get { return tags; }
    }

    public bool ContainsTag(string tag)
    {
        if (tag == null)
        {
            return false;
        }

        if (m_tagHashes == null)
        {
            return false;
        }
        
        // Lowercased to match hashes stored in lowercase; compares hashes only, so two different
        // tags with the same hash count as a match.
        int matchHash = tag.ToLower().GetHashCode();
        for(int i=0; i < m_tagHashes.Length; i++)
        {
            if ( m_tagHashes[i] == matchHash )
            {
                return true;
            }
        }
        
        return false;
    }
    
    /// <summary>
    /// Returns null when there are no connectors or none is free to occupy.
    /// </summary>
    public virtual Locator GetRandomConnector()
    {
        if (connectors.Length == 0)
        {
            return null;
        }

        // Collect non-blocked ones
        List<Locator> non_blocked = new List<Locator>();
        foreach (Locator connector in connectors)
        {
            if (connector.IsFreeToOccupy())
            {
                non_blocked.Add(connector);
            }
        }

        // Any non-blocked?
        if (non_blocked.Count == 0)
        {
            return null;
        }

        return Util.RandomFrom(non_blocked);
    }

    public virtual void OnGameObjectChanged(Locator newLocator)
    {
        TransferChildrenToNewOwner(newLocator);
    }

    /// <summary>
    /// Adds a child link to be tracked by this locator and attaches the linked game object as a child.
    /// </summary>
    public virtual void AddDynamicChild(GameObjectLocatorLink link)
    {
        // The link must already point at this locator, as TransferChildrenToNewOwner sets it
        // before calling.
        HdDebug.Assert(link.Locator == this);
        
        if ( m_dynamicChildList == null )
        {
            m_dynamicChildList = new List<GameObjectLocatorLink>();
        }
        
        m_dynamicChildList.Add(link);

        // Reparents the linked object under this locator in the scene hierarchy.
        HdGameObjectUtils.AddChild(this.gameObject, link.GameObject);
    }
    
    /// <summary>
    /// Stops tracking a child link that was added to this locator.
    /// </summary>
    /// <param name="link">
    /// A <see cref="GameObjectLocatorLink"/>
    /// </param>
    public virtual void RemoveDynamicChild(GameObjectLocatorLink link)
    {
        bool found = true;
        
        HdDebug.Assert(m_dynamicChildList != null);
        HdDebug.Assert(link.Locator == this);
        HdDebug.Assert(m_dynamicChildList.Contains(link) == found);
        
        // Only stops tracking; the object stays parented under this locator.
        m_dynamicChildList.Remove(link);
    }    
    
    private void InitialiseStage()
    {
        // Searches this object and its parents, so a StageId on any ancestor sets the stage;
        // without one the stage is 0.
        StageId si = GetComponentInParent<StageId>();
        if (si != null)
        {
            m_stage = si.Stage;
        }
        else
        {
            m_stage = 0;
        }
    }

    private void InitialiseTags()
    {
        // Clearing first means an empty tags string leaves no hashes, so ContainsTag then always
        // returns false.
        m_tagHashes = null; // clear any old legacy settings

        char[] delimiter = new char[] {','};
        if (!string.IsNullOrEmpty(tags))
        {
            string[] tag_array = tags.ToLower().Split(delimiter);
            if (tag_array != null)
            {
                m_tagHashes = new int[tag_array.Length];
                for(int i=0; i < tag_array.Length; i++)
                {
                    // Trimming lets "a, b" match "b"; an empty entry such as from "a,,b" stores
                    // the hash of an empty string.
                    m_tagHashes[i] = tag_array[i].Trim().GetHashCode();
                }
            }
        }
    }
    
    /// <summary>
    /// Moves the dynamically added children over to the new locator, which then tracks them.
    /// </summary>
    private void TransferChildrenToNewOwner(Locator newLocator)
    {
        if ( m_dynamicChildList == null ) return;

        foreach (GameObjectLocatorLink link in m_dynamicChildList)
        {
            link.SetLocator(newLocator);
            // The new locator reparents each child object under itself as it takes it over.
            newLocator.AddDynamicChild(link);
        }
        // This locator drops its list so the moved children are no longer tracked here.
        m_dynamicChildList = null;
    }
    
    private int[] m_tagHashes;
    private int m_stage;
    private List<GameObjectLocatorLink> m_dynamicChildList;
}
