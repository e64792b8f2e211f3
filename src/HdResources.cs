using System;
using UnityEngine;

/// <summary>
/// Loads the game's local resources by path, given without an extension.
/// </summary>
public static class HdResources
{
    public static UnityEngine.Object Load(string path)
    {
        return Resources.Load(path);
    }

    public static UnityEngine.Object Load(string path, Type type)
    {
        return Resources.Load(path, type);
    }
}
