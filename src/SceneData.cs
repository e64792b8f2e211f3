/// <summary>
/// Facts about a loaded scene: where the events of its missions are kept.
/// </summary>
public class SceneData
{
    public string name;
    public string EventsFolderPath = "BundleData/Events";

    public SceneData(string name)
    {
        this.name = name;
    }
}
