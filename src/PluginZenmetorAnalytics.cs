/*
 * Reads the analytics account settings from the plugin's config node and, on Initialize, builds
 * the client for the running platform, passing those settings only to the iOS client. Parse must
 * run before Initialize so that the enabled flag and settings are set. A disabled plugin creates
 * no client, so Client stays null.
 */
using System.Xml;
using UnityEngine;
using Zenmetor.ZenmetorAnalytic;

/// <summary>
/// Picks the analytics client for the platform: the native one on iOS, the logging one in the
/// editor, and one that sends nothing elsewhere.
/// </summary>
public class PluginZenmetorAnalytics : PluginBase
{
    private IZenmetorAnalytic mClient;
    private string mAccountId;
    private string mIdentityPoolId;
    private string mUnauthRoleArn;
    private string mAuthRoleArn;
    private string mStreamName;
    private string mAppName;
    private string mEnvironment;

    /// <summary>
    /// Messages from this plugin go to the analytics log channel under its own name.
    /// </summary>
    public PluginZenmetorAnalytics()
        : base(DebugLog.Type.Analytics, "ZenmetorAnalytics")
    {
    }

    public override void Parse(XmlNode node)
    {
        base.Parse(node);
        mAccountId = HdXmlUtils.GetString(node, "account_id");
        mIdentityPoolId = HdXmlUtils.GetString(node, "identity_pool_id");
        mUnauthRoleArn = HdXmlUtils.GetString(node, "unauth_role_arn");
        mAuthRoleArn = HdXmlUtils.GetString(node, "auth_role_arn");
        mStreamName = HdXmlUtils.GetString(node, "stream_name");
        mAppName = HdXmlUtils.GetString(node, "app_name");
        mEnvironment = HdXmlUtils.GetString(node, "environment");
    }

    public override void Initialize()
    {
        if (!Enabled)
        {
            return;
        }

        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                mClient = new AnalyticsClientCocoa(AWSRegion.USEast1, mAccountId, mIdentityPoolId, mUnauthRoleArn, mAuthRoleArn, mStreamName, mAppName, mEnvironment, false);
                break;
            case RuntimePlatform.LinuxEditor:
                mClient = new AnalyticsClientEditor();
                break;
            // Every other platform, including other editors, gets the client that sends nothing.
            default:
                mClient = new AnalyticsClientDummy();
                break;
        }
        // Logging the chosen client's type name shows in the log which platform branch ran.
        AddMessage(string.Format("Initialized with {0}.", mClient.GetType().Name));
    }

    /// <summary>
    /// Null until the plugin is initialised and enabled.
    /// </summary>
    public IZenmetorAnalytic Client
    {
        get { return mClient; }
    }
}
