/*
 * Checks the per-type loggers and the memory filler through the engine log. Each logger is a
 * non-public nested type named Logger with a static Instance and a Log(level, message) method,
 * reached by reflection. Messages below a logger's level are dropped, and the rest are prefixed
 * with its bracketed name.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LoggerTests : EngineTest
{
    static void LogThrough(Type owner, int level, string message)
    {
        Type logger = owner.GetNestedType("Logger", BindingFlags.NonPublic);
        object instance = logger.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).GetValue(null);
        logger.GetMethod("Log").Invoke(instance, new object[] { level, message });
    }

    [Fact]
    public void LoggersLogUnderTheirNamesFromTheirLevel()
    {
        // Level 10 is below the package logger's threshold but not the memory logger's, and level
        // 20 passes.
        LogThrough(typeof(Zenmetor.TrialPay), 10, "hidden");
        LogThrough(typeof(Zenmetor.TrialPay), 20, "shown");
        LogThrough(typeof(MemoryFiller), 10, "detail");

        Assert.DoesNotContain("hidden", Log);
        Assert.Contains("[Package.TrialPay] shown", Log);
        Assert.Contains("[App.Memory] detail", Log);
    }

    [Fact]
    public void MemoryFillerAddsAMegabyteEveryHalfSecondAndLogsMemory()
    {
        // 35 frames are enough for three fills but not a fourth. Each line gives the running total
        // followed by process memory.
        Add<MemoryFiller>();
        Player.Run(35);

        Assert.Contains("[App.Memory] Filled 1 MB, process ", Log);
        Assert.Contains("[App.Memory] Filled 2 MB", Log);
        Assert.Contains("[App.Memory] Filled 3 MB", Log);
        Assert.DoesNotContain("Filled 4 MB", Log);
    }
}
