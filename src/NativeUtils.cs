using System;
using System.Diagnostics;

/// <summary>
/// Facts about the running process.
/// </summary>
public static class NativeUtils
{
    // The process's resident memory in bytes, capped at int.MaxValue.
    public static int GetCurrentMemoryBytes()
    {
        return (int)Math.Min(int.MaxValue, Process.GetCurrentProcess().WorkingSet64);
    }
}
