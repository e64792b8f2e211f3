/// <summary>
/// Counts over the player's whole play: sessions and ads seen by type.
/// </summary>
public class GlobalStatistics
{
    public int sessionId;
    public XmlDictionary<string, int> adCountByType = new XmlDictionary<string, int>();

    public void AddAdCountByType(string type, int count)
    {
        int current;
        adCountByType.TryGetValue(type, out current);
        adCountByType[type] = current + count;
    }
}
