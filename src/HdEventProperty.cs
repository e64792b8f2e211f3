/*
 * Named, typed event property: the base class stores a name and a type tag, and its typed getters,
 * setters, increments and decrements only raise an assert, with the getters returning 0 or an
 * empty string. Each subclass overrides the members for its own type. Set and Compare accept
 * either text or another property and switch on the tag, parsing text to the stored type before
 * calling the typed member. Another property is always read through the getter for this property's
 * type, so mixing types reaches a base assert.
 */
using System;


public class HdEventProperty
{
    public enum eType
    {
        Int,
        String,
        Float,
    }


    /// <summary>
    /// The tag must match the accessors a subclass overrides, because Set and Compare choose the
    /// accessor from it; the float, int and string subclasses each pass their own tag.
    /// </summary>
    public HdEventProperty( string name, eType type )
    {
        m_name = name;
        m_type = type;
    }


    // Get
    virtual public int AsInt() { HdDebug.Assert( false, string.Format( "Property {0}: Cannot be used as an {1}. It's type is {2}.", m_name, eType.Int, m_type ) ); return 0; }
    /// <summary>
    /// When called on the wrong type, the base getters assert and return a default, 0 or
    /// string.Empty, so a caller receives that default if execution continues past the assert.
    /// </summary>
    virtual public float AsFloat() { HdDebug.Assert( false, string.Format( "Property {0}: Cannot be used as an {1}. It's type is {2}.", m_name, eType.Float, m_type ) ); return 0; }
    virtual public string AsString() { HdDebug.Assert( false, string.Format( "Property {0}: Cannot be used as an {1}. It's type is {2}.", m_name, eType.String, m_type ) ); return string.Empty; }


    // Set
    public void Set( string value )
    {
        switch ( m_type )
        {
            case eType.Int: 
                int intValue = 0;
                // TryParse leaves intValue at 0 when parsing fails, so the value stored after the
                // assert is 0; for example "abc" stores 0, while "42" stores 42.
                if ( !int.TryParse( value, out intValue ) )
                {
                    HdDebug.Assert( false, string.Format( "Property '{0}' set: cannot convert '{1}' to an {2}.", Name, value, eType.Int ) );
                } 
                SetInt( intValue ); 
            break;

            case eType.Float: 
                float floatValue = 0;
                // Works like the integer case: text that cannot be parsed yields 0, and that 0 is
                // what gets stored.
                if ( !float.TryParse( value, out floatValue ) )
                {
                    HdDebug.Assert( false, string.Format( "Property '{0}' set: cannot convert '{1}' to an {2}.", Name, value, eType.Float ) );
                } 
                SetFloat( floatValue ); 
            break;

            case eType.String: SetString( value ); break;

            // Reached only for a tag outside the three enum members, such as one produced by a
            // cast; nothing is stored.
            default: HdDebug.Assert( false, string.Format( "Set {0} is not supported.", m_type ) ); break;
        }
    }

    public void Set( HdEventProperty propValue )
    {
        switch ( m_type )
        {
            // The source is read through this property's type, so copying a string property into
            // an int property calls the base AsInt, which asserts and yields 0.
            case eType.Int:     SetInt( propValue.AsInt() ); break;

            case eType.Float: SetFloat( propValue.AsFloat() ); break;

            case eType.String: SetString( propValue.AsString() ); break;

            default: HdDebug.Assert( false, string.Format( "Set {0} is not supported.", m_type ) ); break;
        }
    }

    virtual public void SetInt( int value ) { HdDebug.Assert( false, string.Format( "Property {0}: Cannot be used as an {1}. It's type is {2}.", m_name, eType.Int, m_type ) ); }
    virtual public void SetFloat( float value ) { HdDebug.Assert( false, string.Format( "Property {0}: Cannot be used as an {1}. It's type is {2}.", m_name, eType.Float, m_type ) ); }
    virtual public void SetString( string value ) { HdDebug.Assert( false, string.Format( "Property {0}: Cannot be used as an {1}. It's type is {2}.", m_name, eType.String, m_type ) ); }



    // Increment

    
    virtual public void Increment( HdEventProperty propValue ) { HdDebug.Assert( false, string.Format( "Property {0}: Increment for type {1} is unsupported.", m_name, m_type ) ); }
    virtual public void Increment( string value ) { HdDebug.Assert( false, string.Format( "Property {0}: Increment for type {1} is unsupported.", m_name, m_type ) ); }

    // Decrement
    virtual public void Decrement( HdEventProperty propValue ) { HdDebug.Assert( false, string.Format( "Property {0}: Decrement for type {1} is unsupported.", m_name, m_type ) ); }
    virtual public void Decrement( string value ) { HdDebug.Assert( false, string.Format( "Property {0}: Decrement for type {1} is unsupported.", m_name, m_type ) ); }

    // Compare
    public bool Compare( string rhs, HdMaths.Comparison comparison )
    {
        switch ( m_type )
        {
            case eType.Int:
                int intValue = 0;
                if ( !int.TryParse( rhs, out intValue ) )
                {
                    HdDebug.Assert( false, string.Format( "Property '{0}' compare: cannot convert '{1}' to an {2}.", Name, rhs, eType.Int ) );
                }

                // Example: an int property holding 5 compared with "3" calls
                // HdMaths.Compare<int>(5, comparison, 3); text that cannot be parsed is compared
                // as 0.
                return HdMaths.Compare< int >( AsInt(), comparison, intValue );

            case eType.Float:
                float floatValue = 0;
                if ( !float.TryParse( rhs, out floatValue ) )
                {
                    HdDebug.Assert( false, string.Format( "Property '{0}' compare: cannot convert '{1}' to a {2}.", Name, rhs, eType.Float ) );
                }

                return HdMaths.Compare< float >( AsFloat(), comparison, floatValue );

            // Strings are passed through as given, with no parsing.
            case eType.String: return HdMaths.Compare< string >( AsString(), comparison, rhs );

            // Any other tag asserts and falls through to the return false below.
            default: HdDebug.Assert( false, string.Format( "Compare {0} is not supported.", m_type ) ); break;
        }
        return false;
    }

    public bool Compare( HdEventProperty rhs, HdMaths.Comparison comparison )
    {
        switch ( m_type )
        {
            case eType.Int:
                // rhs is read as this property's type rather than its own, so a float rhs against
                // an int property goes through the base AsInt and is compared as 0.
                return HdMaths.Compare< int >( AsInt(), comparison, rhs.AsInt() );

            case eType.Float:
                return HdMaths.Compare< float >( AsFloat(), comparison, rhs.AsFloat() );

            case eType.String: return HdMaths.Compare< string >( AsString(), comparison, rhs.AsString() );

            default: HdDebug.Assert( false, string.Format( "Compare {0} is not supported.", m_type ) ); break;
        }

        return false;
    }



    // Readonly
    public string Name { get { return m_name; } }
    public eType Type { get { return m_type; } }


    /// <summary>
    /// Both fields are set only in the constructor; no member changes the name or type afterwards.
    /// </summary>
    private string m_name;
    private eType m_type;
}
