using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test starts on an empty scene of the engine stand-in, and can read what the game logged.
/// </summary>
public abstract class EngineTest : IDisposable
{
    readonly StringWriter mLog = new StringWriter();
    readonly TextWriter mOut = Console.Out;

    protected EngineTest()
    {
        Player.Reset();
        Console.SetOut(mLog);
    }

    protected string Log { get { return mLog.ToString(); } }

    protected static T Add<T>(string name = "Test") where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    /// <summary>
    /// Clears a game singleton kept in a static field, as a fresh start of the game would find it.
    /// </summary>
    protected static void ClearStatic(Type type, string field)
    {
        type.GetField(field, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
    }

    public virtual void Dispose()
    {
        Console.SetOut(mOut);
        Player.Reset();
    }
}
