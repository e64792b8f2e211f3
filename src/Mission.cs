using UnityEngine;

/// <summary>
/// A mission being played: its difficulty, how it can end and whether it is over.
/// </summary>
public class Mission
{
    public enum Difficulty
    {
        Easy,
        Normal,
        Hard,
    }

    public enum ExitReason
    {
        Completed,
        Failed,
        Killed,
        Quit,
    }

    public bool IsCompleted { get; set; }

    public static bool IsSuccess(ExitReason reason)
    {
        return reason == ExitReason.Completed;
    }

    public static bool IsFailure(ExitReason reason)
    {
        return reason == ExitReason.Failed || reason == ExitReason.Killed;
    }
}
