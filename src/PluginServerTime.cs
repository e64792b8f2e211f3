/*
 * Wraps the ServerTime service as a plugin: Initialize passes the Enabled flag to ServerTime.Init,
 * and each Update caches the current UTC time, treating DateTime.MinValue as not yet known.
 * Callers should check IsValid before reading UtcTime, whose getter asserts that the time is
 * valid.
 */
using System;

public class PluginServerTime : PluginBase
{
    public PluginServerTime()
        : base(DebugLog.Type.Network, "ServerTime")
    {
    }

    ~PluginServerTime()
    {
    }

    public override void Initialize()
    {
        ServerTime.Init(this.Enabled);
        AddMessage(string.Format("Initialized."));
    }

    public override void DebugPrint()
    {
        AddMessage(string.Format("Enabled: {0}.", Enabled));
    }

    public override void Update(float deltaTime)
    {
        mUtcTime = ServerTime.GetCurrentUTCTime();
        mIsValid = (mUtcTime != DateTime.MinValue);
    }

    public bool IsValid
    {
        get { return mIsValid; }
    }

    public DateTime UtcTime
    {
        get
        {
            HdDebug.Assert(mIsValid == true);
            return mUtcTime;
        }
    }

    // Members
    private ServerTime mServerTime;
    private DateTime mUtcTime;
    private bool mIsValid;
}
