/*
 * Singleton that owns one plugin instance per Type slot and drives their lifecycle. OnDataLoaded
 * parses the XML config, hands each config node to the plugin named by its type attribute,
 * initializes every plugin, and then raises the initialised event. Once initialized, Update and
 * the foreground and background notifications are forwarded to all plugins in array order. Update
 * also pumps HdServerInterface while the attribute manager or IAP plugin is waiting on a server
 * request. Typed accessors return the slots cast to their concrete classes.
 */
using UnityEngine;
using System;
using System.Xml;
using Zenmetor.Plugins.AAds;

public class PluginManager : Singleton<PluginManager>
{
    /// <summary>
    /// Enum values double as array indexes, and Count sizes the plugin array.
    /// </summary>
    public enum Type
    {
        AdX,
        Appirater,
        Facebook,
        ServerTime,
        Iap,
        Kontagent,
        Nanigans,
        PlayHaven,
        TrialPay,
        VideoAds,
        ZenmetorAnalytics,
        HelpShift,
        UnitySocial,
        AttributeManager,
        Mopub,
        Count
    };

    PluginBase[] mPlugins;

    bool mInitialised;

    public delegate void InitialisedDelegate();

    /// <summary>
    /// Fills every slot from AdX through Mopub, so each loop over mPlugins touches a constructed
    /// plugin.
    /// </summary>
    public PluginManager()
    {
        mInitialised = false;
        mPlugins = new PluginBase[(int)PluginManager.Type.Count];

        mPlugins[(int)Type.Iap] = new PluginIap();
        mPlugins[(int)Type.Kontagent] = new PluginKontagent();
        mPlugins[(int)Type.PlayHaven] = new PluginPlayHaven();
        mPlugins[(int)Type.Appirater] = new PluginAppirater();
        mPlugins[(int)Type.AdX] = new PluginAdX();
        mPlugins[(int)Type.Nanigans] = new PluginNanigans();
        mPlugins[(int)Type.Facebook] = new PluginFacebook();
        mPlugins[(int)Type.TrialPay] = new PluginTrialPay();
        mPlugins[(int)Type.VideoAds] = new PluginVideoAds();
        mPlugins[(int)Type.ServerTime] = new PluginServerTime();
        mPlugins[(int)Type.ZenmetorAnalytics] = new PluginZenmetorAnalytics();
        mPlugins[(int)Type.HelpShift] = new PluginHelpShift();
        mPlugins[(int)Type.UnitySocial] = new PluginSocial();
        mPlugins[(int)Type.AttributeManager] = new PluginAttributeManager();
        mPlugins[(int)Type.Mopub] = new PluginMopub();

    }

    private event InitialisedDelegate mInitialisedEvent;

	~PluginManager()
    {
    }

    /// <summary>
    /// Meant to run once, as the assert on mInitialised shows. The config is read from xml/configs,
    /// and only child nodes named "config" are used.
    /// </summary>
    public void OnDataLoaded(object assetData, string assetPath)
    {
        HdDebug.Assert(!mInitialised);
        HdDebug.Assert(assetData != null);

        // parse xml

        TextAsset textAsset = assetData as TextAsset;
        HdXmlReader reader = new HdXmlReader(textAsset, assetPath);
        XmlDocument doc = reader.GetDoc();
        XmlNode configNode = doc["xml"]["configs"];

        if (configNode != null)
        {
            for ( XmlNode node = configNode.FirstChild; node != null; node = node.NextSibling )
            {
                if (node.Name == "config")
                {
                    string pluginTypeStr = HdXmlUtils.GetString(node, "type", null);
                    HdDebug.Assert(!String.IsNullOrEmpty(pluginTypeStr));

                    // get plugin type as integer

                    Type type;

                    // A type attribute that does not match an enum name is logged and skipped.
                    if ( !HdUtils.stringToEnum(pluginTypeStr, out type ) )
                    {
                        AddMessage(String.Format("Ignoring unknown plugin '{0}'.", pluginTypeStr));
                        continue;
                    }

                    // pass XML node to plugin

                    PluginBase plugin = GetPlugin( type );
                    HdDebug.Assert( plugin != null );
                    plugin.Parse(node);
                }
            }
        }

        // initialise plugins

        foreach (PluginBase plugin in mPlugins)
        {
            // Every plugin is initialized, including those with no config node, in enum order
            // rather than config order.
            plugin.Initialize();
        }

        // Set before the event fires, so listeners can use the accessors that assert
        // initialization.
        mInitialised = true;

        if (mInitialisedEvent != null)
        {
            mInitialisedEvent();
        }

    }

    /// <summary>
    /// Does nothing until OnDataLoaded has finished. After the plugin loop it also calls
    /// AAds.Tapjoy.GetPoints, and calls SponsorPay.QueryRewards only when IsBuildGoogle is true.
    /// </summary>
    public void ApplicationEnteredForeground()
    {
        if (!mInitialised)
        {
            return;
        }

        foreach (PluginBase plugin in mPlugins)
        {
            plugin.ApplicationEnteredForeground();
        }
        AAds.Tapjoy.GetPoints();
        if (AJavaTools.Properties.IsBuildGoogle())
        {
            SponsorPay.QueryRewards();
        }
    }

    public void ApplicationEnteredBackground()
    {
        if (!mInitialised)
        {
            return;
        }

        foreach (PluginBase plugin in mPlugins)
        {
            plugin.ApplicationEnteredBackground();
        }
    }

    public void Update(float deltaTime)
    {
        if (!mInitialised)
        {
            return;
        }

        foreach (PluginBase plugin in mPlugins)
        {
            plugin.Update(deltaTime);
        }

        //process server queue if one of our plugins had a waiting server request
        if (AttributeManager.WaitingOnServerRequest() || Iap.WaitingOnServerRequest())
        {
            // HdServerInterface is pumped here only while one of these two plugins reports a
            // pending request.
            HdServerInterface.Update(deltaTime);
        }
    }

    /// <summary>
    /// No range check: the type indexes the array directly.
    /// </summary>
    public PluginBase GetPlugin(PluginManager.Type type)
    {
        return mPlugins[(int)type];
    }

    /// <summary>
    /// A delegate added after OnDataLoaded has run is not called, since the event fires only once.
    /// </summary>
    public void AddInitialisedDelegate(InitialisedDelegate onInitialised)
    {
        mInitialisedEvent += onInitialised;
    }

    public void RemoveInitialisedDelegate(InitialisedDelegate onInitialised)
    {
        mInitialisedEvent -= onInitialised;
    }

    /// <summary>
    /// Calls Destroy on every slot from 0 to Count - 1.
    /// </summary>
    public void Destroy()
    {
        for (int i = 0; i < (int)Type.Count; ++i )
        {
            mPlugins[i].Destroy();
        }
    }


    public bool IsInitialized
    {
        get
        {
            return mInitialised;
        }
    }

    /// <summary>
    /// Most accessors assert the manager is initialized. Kontagent, AdX and ZenmetorAnalytics do
    /// not, so those three can be fetched earlier. The `as` cast gives null if a slot holds a
    /// different type.
    /// </summary>
    public PluginIap Iap
    {
        get
        {
            HdDebug.Assert(mInitialised == true);
            return mPlugins[(int)Type.Iap] as PluginIap;
        }
    }

    public PluginKontagent Kontagent
    {
        get
        {
            return mPlugins[((int)Type.Kontagent)] as PluginKontagent;
        }
    }

    public PluginNanigans Nanigans
    {
        get
        {
            HdDebug.Assert(mInitialised == true);
            return mPlugins[(int)Type.Nanigans] as PluginNanigans;
        }
    }

    public PluginFacebook Facebook
    {
        get
        {
            HdDebug.Assert(mInitialised == true);
            return mPlugins[(int)Type.Facebook] as PluginFacebook;
        }
    }

    public PluginPlayHaven PlayHaven
    {
        get
        {
            HdDebug.Assert(mInitialised == true);
            return mPlugins[(int)Type.PlayHaven] as PluginPlayHaven;
        }
    }

    public PluginAdX AdX
    {
        get
        {
            return mPlugins[(int)Type.AdX] as PluginAdX;
        }
    }

    public PluginTrialPay TrialPay
    {
        get
        {
            HdDebug.Assert(mInitialised == true);
            return mPlugins[(int)Type.TrialPay] as PluginTrialPay;
        }

    }
    public PluginVideoAds VideoAds
    {
        get
        {
            HdDebug.Assert(mInitialised == true);
            return mPlugins[(int)Type.VideoAds] as PluginVideoAds;
        }
    }
    public PluginAppirater Appirater
    {
        get
        {
            HdDebug.Assert(mInitialised == true);
            return mPlugins[(int)Type.Appirater] as PluginAppirater;
        }
    }

    public PluginServerTime ServerTime
    {
        get
        {
            HdDebug.Assert(mInitialised == true);
            return mPlugins[(int)Type.ServerTime] as PluginServerTime;
        }
    }

    public PluginZenmetorAnalytics ZenmetorAnalytics
    {
        get
        {
            return mPlugins[(int)Type.ZenmetorAnalytics] as PluginZenmetorAnalytics;
        }
    }

    public PluginHelpShift HelpShift
    {
        get
        {
            HdDebug.Assert(mInitialised == true);
            return mPlugins[(int)Type.HelpShift] as PluginHelpShift;
        }
    }

    public PluginSocial UnitySocial
    {
        get
        {
            HdDebug.Assert(mInitialised == true);
            return mPlugins[(int)Type.UnitySocial] as PluginSocial;
        }
    }

    public PluginAttributeManager AttributeManager
    {
        get
        {
            HdDebug.Assert(mInitialised == true);
            return mPlugins[(int)Type.AttributeManager] as PluginAttributeManager;
        }
    }
    public PluginMopub Mopub
    {
        get
        {
            HdDebug.Assert(mInitialised == true);
            return mPlugins[(int)Type.Mopub] as PluginMopub;
        }
    }

    /// <summary>
    /// Replaces the plugin in the slot for the given type.
    /// </summary>
    private void SetPlugin(Type type, PluginBase plugin)
    {
        mPlugins[(int)type] = plugin;
    }

    private void AddMessage(string text)
    {
		DebugLog.Print(DebugLog.Type.System, String.Format("PluginMan: {0}", text));
    }
}
