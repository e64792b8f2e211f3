/// <summary>
/// Counts over the player's whole play: sessions, ads seen by type and missions completed, in all
/// and by mission class.
/// </summary>
public class GlobalStatistics
{
    public int sessionId;
    public XmlDictionary<string, int> adCountByType = new XmlDictionary<string, int>();
    public int missionsCompleted;
    public XmlDictionary<string, int> missionsCompletedByClass = new XmlDictionary<string, int>();

    public void AddAdCountByType(string type, int count)
    {
        int current;
        adCountByType.TryGetValue(type, out current);
        adCountByType[type] = current + count;
    }
}
