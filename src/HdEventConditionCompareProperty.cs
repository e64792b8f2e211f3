/*
 * Checks a property on demand: each IsMet call reads the property name, comparison and value text
 * from the data and returns the owner's property manager's comparison result, caching nothing
 * between calls.
 */
using UnityEngine;



public class HdEventConditionCompareProperty : HdEventCondition
{
    public HdEventConditionCompareProperty( HdEventConditionComparePropertyData data ) : base( data ) { }

    
    public override bool IsMet()
    {
        HdEventConditionComparePropertyData data = mData as HdEventConditionComparePropertyData;
        string property = data.Property;
        HdMaths.Comparison comparison = data.Comparison;
        string value = data.Value;

        return data.Owner.Manager.PropertyManager.CompareProperty( property, comparison, value );
    }
}
