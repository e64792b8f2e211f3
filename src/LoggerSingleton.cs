using UnityEngine;

/// <summary>
/// A named logger, one per subclass. A message is logged when its level is at least the logger's:
/// 10 debug, 20 info (the default), 30 warning, 40 error.
/// </summary>
public class LoggerSingleton<T> : Singleton<T> where T : LoggerSingleton<T>, new()
{
    public const int DEBUG = 10;
    public const int INFO = 20;
    public const int WARNING = 30;
    public const int ERROR = 40;

    private string mName = typeof(T).Name;
    private int mLevel = INFO;

    protected void SetLoggerName(string name)
    {
        mName = name;
    }

    protected void SetLevel(int level)
    {
        mLevel = level;
    }

    public void Log(int level, string message)
    {
        if (level >= mLevel)
        {
            Debug.Log(string.Format("[{0}] {1}", mName, message));
        }
    }
}
