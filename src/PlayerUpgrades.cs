using System.Collections.Generic;

/// <summary>
/// The upgrade tree nodes the player has completed, as "tree/node".
/// </summary>
public class PlayerUpgrades
{
    public List<string> completed = new List<string>();

    public bool IsCompleted(string treeId, string nodeId)
    {
        return completed.Contains(treeId + "/" + nodeId);
    }

    public void Complete(string treeId, string nodeId)
    {
        if (!IsCompleted(treeId, nodeId))
        {
            completed.Add(treeId + "/" + nodeId);
        }
    }
}
