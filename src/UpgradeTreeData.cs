using System.Collections.Generic;
using System.Xml;

/// <summary>
/// A weapon's upgrade tree: nodes the player completes one by one. A weapon node swaps the weapon for
/// a stronger model.
/// &lt;tree id="rifle"&gt;&lt;node id="1" weaponModel="rifle_mk2" powerAdd="5" hardCurrency="20" thirdCurrency="50"/&gt;&lt;/tree&gt;
/// </summary>
public class UpgradeTreeData
{
    public class NodeData
    {
        public string treeId;
        public string nodeId;

        public bool IsCompleted(string entity)
        {
            return Main.Instance.PlayerInfo.upgrades.GetUpgrade(entity, this) != null;
        }

        /// <summary>
        /// Completes the node for the entity, saving the player's progress when asked.
        /// </summary>
        public void CompleteUpgrade(string entity, bool save)
        {
            Main.Instance.PlayerInfo.upgrades.Complete(entity, this);
            if (save)
            {
                Main.Instance.PlayerInfo.Save();
            }
        }
    }

    public class WeaponNodeData : NodeData
    {
        public string weaponModelId;
        public int powerAdd;
        public int hardCurrency;
        public int thirdCurrency;

        /// <summary>
        /// Completes the node for the weapon entity it was bought for.
        /// </summary>
        public void RunUpgrade(string weaponEntity)
        {
            CompleteUpgrade(weaponEntity, true);
        }
    }

    public string id;
    public List<NodeData> nodes = new List<NodeData>();

    public List<NodeData> GetAllNodes()
    {
        return nodes;
    }

    public static UpgradeTreeData Parse(XmlNode node)
    {
        UpgradeTreeData tree = new UpgradeTreeData();
        tree.id = HdXmlUtils.GetString(node, "id");
        foreach (XmlNode nodeXml in node.SelectNodes("node"))
        {
            string weaponModel = HdXmlUtils.GetString(nodeXml, "weaponModel", null);
            NodeData data;
            if (weaponModel != null)
            {
                WeaponNodeData weaponNode = new WeaponNodeData();
                weaponNode.weaponModelId = weaponModel;
                weaponNode.powerAdd = HdXmlUtils.GetInt(nodeXml, "powerAdd", 0);
                weaponNode.hardCurrency = HdXmlUtils.GetInt(nodeXml, "hardCurrency", 0);
                weaponNode.thirdCurrency = HdXmlUtils.GetInt(nodeXml, "thirdCurrency", 0);
                data = weaponNode;
            }
            else
            {
                data = new NodeData();
            }
            data.treeId = tree.id;
            data.nodeId = HdXmlUtils.GetString(nodeXml, "id");
            tree.nodes.Add(data);
        }
        return tree;
    }
}
