using System;
using System.Xml;

/// <summary>
/// The base of every plugin. A plugin is enabled by its config node's "enabled" attribute; each
/// plugin logs under its own name and type.
/// </summary>
public class PluginBase
{
    private DebugLog.Type mLogType;
    private string mName;
    private bool mEnabled;

    public PluginBase(DebugLog.Type logType, string name)
    {
        mLogType = logType;
        mName = name;
        mEnabled = false;
    }

    public virtual void Parse(XmlNode node)
    {
        mEnabled = HdXmlUtils.GetBool(node, "enabled", false);
    }

    public bool Enabled
    {
        get { return mEnabled; }
    }

    public string Name
    {
        get { return mName; }
    }

    protected void Disable()
    {
        mEnabled = false;
    }

    protected void AddMessage(string text)
    {
        DebugLog.Print(mLogType, String.Format("{0}: {1}", mName, text));
    }

    public virtual void Initialize() { }

    public virtual void Update(float deltaTime) { }

    public virtual void ApplicationEnteredForeground() { }

    public virtual void ApplicationEnteredBackground() { }

    public virtual void Destroy() { }

    public virtual void DebugPrint() { }
}
