/*
 * Works like MiniScript, but its timeout timer is an RTCountdownTimer.
 */
using UnityEngine;

//----------------------------------------------------------------------------------------------------
public class RTMiniScript : MiniScript
{
    protected override CountdownTimer CreateTimer(float time) { return new RTCountdownTimer(time); }
}
