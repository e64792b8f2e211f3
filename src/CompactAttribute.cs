using UnityEngine;

//----------------------------------------------------------------------------------------------------
public class CompactAttribute : PropertyAttribute
{
}
