using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The weapon upgrade screen: a weapon's upgrade tree, its selected node, and the lines that join
/// the completed nodes.
/// </summary>
public class UpgradeScreen : NUIScreen
{
    public GameObject upgradeUsingThirdCurrencyButton;

    public string weaponModelId { get; private set; }
    public UpgradeTreeData.NodeData selectedNode { get; private set; }
    public List<string> connectors { get; private set; }

    public static UpgradeScreen Open()
    {
        return NUIWindow.Open<UpgradeScreen>();
    }

    protected override void OnActivate()
    {
        connectors = new List<string>();
        if (upgradeUsingThirdCurrencyButton == null)
        {
            upgradeUsingThirdCurrencyButton = new GameObject("UpgradeUsingThirdCurrency");
            upgradeUsingThirdCurrencyButton.transform.parent = transform;
        }
    }

    // The model shown is the weapon in hand.
    public void SetWeaponModel()
    {
        weaponModelId = Main.Instance.PlayerInfo.weapons.equipped;
    }

    public void SelectNodeAfterThirdCurrencyUpdate(UpgradeTreeData.NodeData node)
    {
        selectedNode = node;
    }

    // The selected node is read again from the game data.
    public void RefreshNodeData()
    {
        if (selectedNode != null)
        {
            selectedNode = Main.Instance.Data.upgradeTrees[selectedNode.treeId].nodes.Find(n => n.nodeId == selectedNode.nodeId);
        }
    }

    public void ClearConnectors()
    {
        connectors.Clear();
    }

    /// <summary>
    /// A line joins each node of the tree completed for the tree's weapon to the next one.
    /// </summary>
    public void DrawConnectedLines(string treeId)
    {
        List<UpgradeTreeData.NodeData> nodes = Main.Instance.Data.upgradeTrees[treeId].nodes;
        string entity = Main.Instance.ShopData.GetWeaponShopItemByWeapon(treeId).GetUpgradeTreeEntity();
        for (int i = 0; i + 1 < nodes.Count; ++i)
        {
            if (nodes[i].IsCompleted(entity))
            {
                connectors.Add(nodes[i].nodeId + "-" + nodes[i + 1].nodeId);
            }
        }
    }
}
