/*
 * Sends OnTaskCompleted upwards when a reported action matches the configured type and argument.
 */
using UnityEngine;

public class WaitForAction : MonoBehaviour
{
    public enum Type
    {
        UsePowerUp,
        ChangeWeapon,
        PerformAttack,
        CollectBonus,
        CollectAmmo,
        EnterZoomMode,
    }
    
    public Type type;
    public string argument = string.Empty;

    private void OnActivate()
	{
	}

    public void ReportAction(Type type_, string argument_)
    {
        if (type == type_)
        {
            // An empty argument matches any argument_; otherwise the strings must be equal, so
            // "Shotgun" matches only "Shotgun".
            if (argument == string.Empty || argument == argument_)
            {
                SendMessageUpwards("OnTaskCompleted");
            }
        }
    }
}
