/// <summary>
/// A placement where the player may watch a video for a reward.
/// </summary>
public class CVAPlacementData
{
}
