/*
 * Data for a SetProperty action. The shared base parses name and value, and this type adds its
 * type name and creates the run-time action.
 */
using UnityEngine;

//============================================

public class HdEventActionSetPropertyData : HdEventActionPropertyValueData
{
    public static HdEventActionSetPropertyData Creator()
    {
        return ScriptableObject.CreateInstance<HdEventActionSetPropertyData>();
    }

    public override HdEventAction CreateRunTimeEntity()
    {
        return new HdEventActionSetProperty( this );
    }

    public static string TypeName { get { return "SetProperty"; } }

    public override string Type { get { return TypeName; } }
}
