/*
 * Analytics plugin wrapping the Kontagent library. Initialize starts a session once, guarded by
 * mInitialized, and the logging methods forward to Kontagent only while the plugin is enabled.
 * RevenueTracking looks up the item price in cents through the IAP plugin and reports it. The two
 * shorter Log overloads fill in nulls and delegate to the full overload, which turns the extra
 * data values into strings.
 */
using UnityEngine;
using System;
using System.Xml;
using Zenmetor.Kontagent;
using System.Collections.Generic;


///@ingroup PluginKontagent
///@brief Integration for the Kontagent library.
public class PluginKontagent : PluginBase
{
    string mProjectKey;
    bool mInitialized = false;
    public PluginKontagent()
        : base(DebugLog.Type.Analytics, "Kontagent")
    {
        mProjectKey = null;
    }
    ~PluginKontagent()
    {
    }

    public override void Parse(XmlNode node)
    {
        base.Parse(node);
    }

    /// <summary>
    /// Disable() runs before the Enabled check, and mInitialized makes any repeat call return
    /// before a second session is started.
    /// </summary>
    public override void Initialize()
    {
        Disable();
        if (!Enabled || mInitialized == true)
        {
            return;
        }
        mProjectKey = "";

        HdDebug.Assert(!String.IsNullOrEmpty(mProjectKey));
        Kontagent.StartSession(mProjectKey);
        AddMessage(String.Format("Initialized.") );
        mInitialized = true;
    }

    public override void DebugPrint()
    {
        if (!Enabled)
        {
            return;
        }
        AddMessage(String.Format("Key: {0}", mProjectKey));
    }

    public override void Update(float deltaTime)
    {
        if (!Enabled)
        {
            return;
        }
    }

    /// <summary>
    /// Goes through PluginManager.Iap, which asserts the manager is initialized. An unknown iap id
    /// reports 0 cents.
    /// </summary>
    public void RevenueTracking(string iapId)
    {
        if (!Enabled)
        {
            return;
        }
        IapItem iapItem = PluginManager.Instance.Iap.GetItem(iapId);
        int priceInCents = 0;
        if (iapItem != null)
            priceInCents = iapItem.PriceInCents;
        Kontagent.RevenueTracking(priceInCents);
    }

    /// <summary>
    /// The event type becomes the event name and st1 the first string field. All other fields are
    /// null.
    /// </summary>
    public void Log(string eventType, string st1)
    {
        if (!Enabled)
        {
            return;
        }
        Log(st1, null, null, eventType, null, null, null);
    }

    public void Log(string st1, string st2, string st3, string name, int? val, int? level)
    {
        if (!Enabled)
        {
            return;
        }

        Log(st1, st2, st3, name, val, level, null);
    }

    /// <summary>
    /// Arguments are passed to LogEvent as name, the three strings, level, then val. Each data
    /// value is converted with ToString, and a null dictionary stays null.
    /// </summary>
    public void Log(string st1, string st2, string st3, string name, int? val, int? level,
                                Dictionary<string, object> data)
    {
        if (!Enabled)
        {
            return;
        }

        Dictionary<string, string> stringDictionary = null;

        if (data != null)
        {
            stringDictionary = new Dictionary<string, string>();

            foreach (KeyValuePair<string, object> item in data)
            {
                stringDictionary.Add(item.Key, item.Value.ToString());
            }
        }

        Kontagent.LogEvent(name, st1, st2, st3, level, val, stringDictionary); 
    }
}
