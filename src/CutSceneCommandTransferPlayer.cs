/*
 * Teleports the player to this transform's position and facing, then finishes at once.
 */
using UnityEngine;

public sealed class CutSceneCommandTransferPlayer : CutSceneCommand
{
    public override bool Next()
    {
        Scene.Player.TeleportTo(true, transform.position, transform.forward);
        return false;
    }
}
