/// <summary>
/// One shared instance of T, made the first time it is asked for.
/// </summary>
public class Singleton<T> where T : new()
{
    private static T sInstance;

    public static T Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new T();
            }
            return sInstance;
        }
    }
}
