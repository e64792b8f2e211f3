/*
 * Wraps the AdX analytics SDK as a plugin. Parse reads the Apple id, URL scheme and client id from
 * an XML node, Initialize passes them to the SDK, and the tracking methods forward purchases and
 * tutorial completion. Each public method here returns at once while Enabled is false, so a
 * disabled plugin sends nothing to the SDK.
 */
using System;
using System.Xml;
using UnityEngine;

public class PluginAdX
	: PluginBase
{
	// Public Methods
	public PluginAdX()
		: base( DebugLog.Type.Analytics, "AdX" )
	{
	}

	~PluginAdX()
	{
	}

	public override void Parse( XmlNode node )
	{
		base.Parse( node );

		mAppleId = HdXmlUtils.GetString( node, "apple_id", null );
		mUrlScheme = HdXmlUtils.GetString( node, "url_scheme", null );
		mClientId = HdXmlUtils.GetString( node, "client_id", null );
	}

	public override void Initialize()
	{
		Disable();

		if( Enabled == false )
		{
			return;
		}

		Zenmetor.AdX.AdX.Init( mUrlScheme, mClientId, mAppleId );
		AddMessage( string.Format( "Initialized." ) );
	}

	public void TrackSuccessfulPurchase( string iapId )
	{
		if( Enabled == false )
		{
			return;
		}

		// Get the IAP object
		IapItem item = Singleton<PluginManager>.Instance.Iap.GetItem( iapId );

		// Get the Price, as a decimal and the currency
		decimal price = item.PriceAsDecimal;
		string currency = item.CurrencyCode;

		// The SDK receives the decimal price and currency that SetProductInfo last stored on the
		// item, for example 0.99 with EUR, not the constructor's cent price.
		Zenmetor.AdX.AdX.TrackSuccessfulPurchase( price, currency );
		AddMessage( string.Format( "Tracked purchase iap:{0} price:{1} currency:{2}.", iapId, price, currency ) );
	}

	/// <summary>
	/// Call when the player has played successfully through the tutorial.
	/// </summary>
	public void TrackTutorialComplete()
	{
        if (Enabled == false)
		{
            return;
        }

        AddMessage("Tracked tutorial complete.");
        Zenmetor.AdX.AdX.TrackAction("tutorial_complete");
	}

	public override void DebugPrint()
	{
		if( Enabled == false )
		{
			return;
		}

		AddMessage( string.Format( "Apple ID: {0}", mAppleId ) );
		AddMessage( string.Format( "Client ID: {0}", mClientId ) );
		AddMessage( string.Format( "URL Scheme: {0}", mUrlScheme ) );
	}

	// Private Members Variables
	private string mAppleId;
	private string mUrlScheme;
	private string mClientId;
}
