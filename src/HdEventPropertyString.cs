/// <summary>
/// String property starting as null, so AsString and ToString return null until SetString runs; it
/// overrides no increment or decrement, so those assert.
/// </summary>
public class HdEventPropertyString : HdEventProperty
{
    public HdEventPropertyString( string name ) : base( name, HdEventProperty.eType.String )
    {
        m_value = null;
    }


    public override void SetString( string value )
    {
        m_value = value;
    }
    

    public override string ToString()
    {
        return m_value;
    }

    // Get
    public override string AsString() { return m_value; }


    private string m_value;
}
