using System.Collections.Generic;

/// <summary>
/// The upgrade tree nodes the player has completed, each for the entity (a weapon, a costume or the
/// player) it was bought for.
/// </summary>
public class PlayerUpgrades
{
    public class Upgrade
    {
        public string entity;
        public string treeId;
        public string nodeId;
        // Whether the upgrade's completion has been shown to the player.
        public bool completePlayed;
    }

    public List<Upgrade> completed = new List<Upgrade>();

    /// <summary>
    /// The completed upgrade of the node for the entity, or null when it is not completed.
    /// </summary>
    public Upgrade GetUpgrade(string entity, UpgradeTreeData.NodeData node)
    {
        return completed.Find(u => u.entity == entity && u.treeId == node.treeId && u.nodeId == node.nodeId);
    }

    public void Complete(string entity, UpgradeTreeData.NodeData node)
    {
        if (GetUpgrade(entity, node) == null)
        {
            completed.Add(new Upgrade { entity = entity, treeId = node.treeId, nodeId = node.nodeId });
        }
    }
}
