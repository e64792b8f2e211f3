using UnityEngine;

/// <summary>
/// Loads scenes behind the loading window, which is dismissed once the scene is in.
/// </summary>
public static class SceneLoader
{
    public static bool IsGameScene()
    {
        return Main.Exists && Main.Instance.AppGame.isGameScene;
    }

    public static void Load(string sceneName)
    {
        LoadingWindow loading = LoadingWindow.Open();
        loading.Init(sceneName);
        Application.LoadLevel(sceneName);
        loading.SimulateTapOnTheScreen();
    }
}
