/// <summary>
/// When interstitials may show: after enough launches and enough minutes since the last one and
/// since the tutorial ended.
/// </summary>
public class MopubSuppressionData
{
    public int launchCount;
    public float timeGapInMinutes;
    public float tutorialtimeGapInMinutes;
}
