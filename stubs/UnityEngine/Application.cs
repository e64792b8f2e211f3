// Engine stand-in: Application. Scenes are not written: loading one by name leaves an empty scene, keeps
// only the objects marked DontDestroyOnLoad and sends them OnLevelWasLoaded.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxEditor, IPhonePlayer, Android }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        // The stand-in plays the game as the editor does.
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxEditor; } }
        public static bool isPlaying { get { return true; } }

        // The device's network: the host and tests may switch it off.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string persistentDataPath { get { return System.IO.Path.Combine(System.AppContext.BaseDirectory, "PersistentData"); } }

        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        static readonly List<string> sLevels = new List<string>();

        // The folder of the program, which holds Resources/.
        public static string dataPath { get { return System.AppContext.BaseDirectory; } }

        public static string loadedLevelName { get; private set; } = string.Empty;
        public static int loadedLevel { get; private set; }

        public static void LoadLevel(string name)
        {
            if (!sLevels.Contains(name)) sLevels.Add(name);
            loadedLevelName = name;
            loadedLevel = sLevels.IndexOf(name);
            Player.LoadEmptyScene(loadedLevel);
        }
    }
}
