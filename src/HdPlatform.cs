/// <summary>
/// The device the game runs on, graded by generation from the device_generation setting
/// (low, mid or high; high when it is missing).
/// </summary>
public class HdPlatform : Singleton<HdPlatform>
{
    public enum Generation
    {
        Low,
        Mid,
        High,
    }

    public Generation generation;

    public HdPlatform()
    {
        if (!EnumUtils.stringToEnum(Main.Instance.Settings.GetString("device_generation"), out generation))
        {
            generation = Generation.High;
        }
    }

    public bool IsLowGeneration()
    {
        return generation == Generation.Low;
    }

    public bool IsHighGeneration()
    {
        return generation == Generation.High;
    }
}
