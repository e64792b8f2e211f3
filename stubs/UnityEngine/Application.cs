// Engine stand-in: Application. Scenes are not written: loading one by name leaves an empty scene, keeps
// only the objects marked DontDestroyOnLoad and sends them OnLevelWasLoaded.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Application
    {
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
