/// <summary>
/// Integer property starting at 0 that overrides only SetInt, AsInt, ToString and the increment and
/// decrement members, so float and string access falls to the base asserts. Text amounts go through
/// int.TryParse, so unparsable text changes nothing if execution continues past the assert, while
/// 10 decremented by "3" gives 7. Property amounts are read with AsInt, so a non-integer source
/// asserts and contributes 0.
/// </summary>
public class HdEventPropertyInt : HdEventProperty
{
    public HdEventPropertyInt( string name ) : base( name, HdEventProperty.eType.Int )
    {
        m_value = 0;
    }



    public override void SetInt( int value ) 
    { 
        m_value = value; 
    }

    public override void Increment( string value )
    {         
        int result = 0;
        if ( !int.TryParse( value, out result ) )
        {
            HdDebug.Assert( false, string.Format( "Property '{0}' increment: cannot convert '{1}' to an integer.", Name, value ) );
        }
        
        m_value += result;
    }

    public override void Increment( HdEventProperty propValue )
    {
        m_value += propValue.AsInt();
    }

    public override void Decrement( string value )
    {         
        int result = 0;
        if ( !int.TryParse( value, out result ) )
        {
            HdDebug.Assert( false, string.Format( "Property '{0}' decrement: cannot convert '{1}' to an integer.", Name, value ) );
        }
        
        m_value -= result;
    }

    public override void Decrement( HdEventProperty propValue )
    {
        m_value -= propValue.AsInt();
    }


    public override string ToString()
    {
        return m_value.ToString();
    }


    // Get
    public override int AsInt() { return m_value; }


    private int m_value;
}
