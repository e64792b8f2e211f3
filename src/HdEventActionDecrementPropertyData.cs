/*
 * Data for a DecrementProperty action. Name and value are parsed by the shared property-value
 * base, so this type only gives its type name and creates the matching run-time action.
 */
using UnityEngine;

//============================================

public class HdEventActionDecrementPropertyData : HdEventActionPropertyValueData
{
    public static HdEventActionDecrementPropertyData Creator()
    {
        return ScriptableObject.CreateInstance<HdEventActionDecrementPropertyData>();
    }

    public override HdEventAction CreateRunTimeEntity()
    {
        return new HdEventActionDecrementProperty( this );
    }

    public static string TypeName { get { return "DecrementProperty"; } }

    public override string Type { get { return TypeName; } }
}
