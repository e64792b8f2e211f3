/// <summary>
/// Downloads kept in the cache; they are paused while a mission loads.
/// </summary>
public class CacheManager : Singleton<CacheManager>
{
    public bool IsDownloadPaused { get; private set; }

    public void PauseDownload()
    {
        IsDownloadPaused = true;
    }
}
