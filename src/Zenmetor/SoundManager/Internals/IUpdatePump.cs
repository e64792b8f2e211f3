namespace Zenmetor.SoundManager.Internals
{
    /// <summary>
    /// Calls its subscribers every frame and on each level load, and tells the time spent outside
    /// app pause.
    /// </summary>
    public interface IUpdatePump
    {
        IEvent updateEvent { get; }

        IEvent levelLoadedEvent { get; }

        float realGameTime { get; }
    }
}
