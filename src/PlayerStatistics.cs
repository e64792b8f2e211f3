/// <summary>
/// The player's statistics.
/// </summary>
public class PlayerStatistics
{
    public GlobalStatistics globalStatistics = new GlobalStatistics();
}
