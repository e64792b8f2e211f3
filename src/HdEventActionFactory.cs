using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//============================================
// Factory to manage actions

public class HdEventActionFactory
{
    // Action delegate
    public delegate HdEventActionData CreateDelegate();


    // Public:
    // Constructor
    public HdEventActionFactory()
    {
        mFactory = new Dictionary<int, CreateDelegate>();

        mTypes = new List<string>();
    }


    // Register a new action type
    public void Register( string type, CreateDelegate creator )
    {
        // Entries are keyed by the hash of the type name, so two different names with the same
        // hash collide: Add throws, and Create could return the other type's data.
        int hash = type.GetHashCode();

        // Both checks are asserts only; on a duplicate, Dictionary.Add throws if execution
        // continues.
        HdDebug.Assert( mTypes.Contains( type ) == false, string.Format( "Factory: '{0}' already registered.", type ) );
        HdDebug.Assert( mFactory.ContainsKey( hash ) == false, string.Format( "Factory: '{0}' already registered.", type ) );

        mFactory.Add( hash, creator );
        mTypes.Add( type );
    }

    // Create an action from the type given
    public HdEventActionData Create( string type )
    {
        // A null or empty type gives null without asserting, so an unset type name can be let
        // through quietly.
        if ( string.IsNullOrEmpty( type ) )
        {
            return null;
        }

        int key = type.GetHashCode();

        CreateDelegate creator;
        if ( !mFactory.TryGetValue( key, out creator ) )
        {
            HdDebug.Assert( false, string.Format( "Cannot create data '{0}' with factory {1} as it isn't registered.", type, this.GetType() ) );
            return null;
        }

        // Calls the registered delegate each time, so each Create gets the data the delegate
        // returns.
        HdEventActionData data = creator();
        return data;
    }
    // Get the type string based on an index
    public string GetType( int index )
    {
        // Indexes follow registration order; an index outside 0..TypeCount-1 throws.
        return mTypes[index];
    }

    // Get the count of the registered types
    public int TypeCount { get { return mTypes.Count; } }


    // Private:
    private Dictionary<int, CreateDelegate> mFactory;
        
    private List<string> mTypes;
}
