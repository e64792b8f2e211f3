/*
 * Data for an IncrementProperty action. The property-value base parses name and value, and this
 * type supplies only its type name and its run-time action.
 */
using UnityEngine;

//============================================

public class HdEventActionIncrementPropertyData : HdEventActionPropertyValueData
{
    public static HdEventActionIncrementPropertyData Creator()
    {
        return ScriptableObject.CreateInstance<HdEventActionIncrementPropertyData>();
    }

    public override HdEventAction CreateRunTimeEntity()
    {
        return new HdEventActionIncrementProperty( this );
    }

    public static string TypeName { get { return "IncrementProperty"; } }

    public override string Type { get { return TypeName; } }
}
