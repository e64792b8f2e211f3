/*
 * Per-mission settings: whether statics spawn, and a unit limit that defaults to -1.
 */
using UnityEngine;

public class MissionConfig : MonoBehaviour
{
    public bool spawnStatics = true;
    public int maxUnits = -1;

    void OnActivate()
    {
    }
}
