using UnityEngine;

/// <summary>
/// The game's asserts and log lines. A failed assert is logged as an error; the game goes on.
/// </summary>
public static class HdDebug
{
    public static void Assert(bool condition)
    {
        Assert(condition, "Assertion failed.");
    }

    public static void Assert(bool condition, string message)
    {
        if (!condition)
        {
            Debug.LogError("Assert: " + message);
        }
    }

    public static void Log(string message)
    {
        Debug.Log(message);
    }

    public static void Error(string message)
    {
        Debug.LogError(message);
    }
}

// The game's logging namespace, which the pool scripts import; the asserts they call are HdDebug's.
namespace Fenlerel.System.Debug { }
