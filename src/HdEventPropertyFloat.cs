/// <summary>
/// Float property starting at 0 that overrides only SetFloat, AsFloat, ToString and the four
/// increment and decrement members, so int or string access reaches the base asserts. Text amounts
/// are parsed with float.TryParse, and a failed parse adds or subtracts 0 if execution continues
/// past the assert. For example, 2.5 incremented by "1.5" becomes 4. Property amounts are read
/// through AsFloat.
/// </summary>
public class HdEventPropertyFloat : HdEventProperty
{
    public HdEventPropertyFloat( string name ) : base( name, HdEventProperty.eType.Float )
    {
        m_value = 0;
    }



    public override void SetFloat( float value )
    {
        m_value = value;
    }

    public override void Increment( string value )
    {
        float result = 0f;
        if ( !float.TryParse( value, out result ) )
        {
            HdDebug.Assert( false, string.Format( "Property '{0}' increment: cannot convert '{1}' to an float.", Name, value ) );
        }

        m_value += result;
    }

    public override void Increment( HdEventProperty propValue )
    {
        m_value += propValue.AsFloat();
    }


    public override void Decrement( string value )
    {
        float result = 0f;
        if ( !float.TryParse( value, out result ) )
        {
            HdDebug.Assert( false, string.Format( "Property '{0}' decrement: cannot convert '{1}' to an float.", Name, value ) );
        }

        m_value -= result;
    }

    public override void Decrement( HdEventProperty propValue )
    {
        m_value -= propValue.AsFloat();
    }


    public override string ToString()
    {
        return m_value.ToString();
    }



    // Get
    public override float AsFloat() { return m_value; }

    

    private float m_value;
}
