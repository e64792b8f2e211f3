using System.Collections.Generic;
using System.Globalization;

//============================================
// The named properties that event actions change and conditions compare. A property is made the first
// time an action names it, with the type its value reads as: an int, else a float, else a string.

public class HdEventPropertyManager
{
    public HdEventPropertyManager()
    {
        m_properties = new Dictionary<string, HdEventProperty>();
    }

    public void SetProperty( string name, string value )
    {
        FindOrCreate( name, value ).Set( value );
    }

    public void IncrementProperty( string name, string value )
    {
        FindOrCreate( name, value ).Increment( value );
    }

    public void DecrementProperty( string name, string value )
    {
        FindOrCreate( name, value ).Decrement( value );
    }

    /// <summary>
    /// A property that no action has set yet is reported and compares false.
    /// </summary>
    public bool CompareProperty( string name, HdMaths.Comparison comparison, string value )
    {
        HdEventProperty property;
        if ( !m_properties.TryGetValue( name, out property ) )
        {
            HdDebug.Assert( false, string.Format( "Property '{0}' compare: no such property.", name ) );
            return false;
        }

        return property.Compare( value, comparison );
    }

    /// <summary>
    /// Logs the text followed by each named property (a comma separated list) with its value.
    /// </summary>
    public void DebugMessage( string message, string properties )
    {
        List<string> values = new List<string>();
        foreach ( string name in properties.Split( new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries ) )
        {
            HdEventProperty property;
            string key = name.Trim();
            values.Add( string.Format( "{0}={1}", key, m_properties.TryGetValue( key, out property ) ? property.ToString() : "<none>" ) );
        }

        HdDebug.Log( string.Format( "{0} {1}", message, string.Join( ", ", values.ToArray() ) ) );
    }

    private HdEventProperty FindOrCreate( string name, string value )
    {
        HdEventProperty property;
        if ( m_properties.TryGetValue( name, out property ) )
        {
            return property;
        }

        int intValue;
        float floatValue;
        if ( int.TryParse( value, out intValue ) )
        {
            property = new HdEventPropertyInt( name );
        }
        else if ( float.TryParse( value, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue ) )
        {
            property = new HdEventPropertyFloat( name );
        }
        else
        {
            property = new HdEventPropertyString( name );
        }

        m_properties.Add( name, property );
        return property;
    }


    private Dictionary<string, HdEventProperty> m_properties;
}
