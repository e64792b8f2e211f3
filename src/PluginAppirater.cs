/*
 * Drives the Appirater rating prompt. Parse reads the rate-me URL, Initialize configures the SDK,
 * and SetReady supplies the prompt strings and marks the SDK ready. Significant events that arrive
 * before SetReady are counted instead of sent, and SetReady replays them once the prompt is ready.
 */
using System;
using System.Xml;

public class PluginAppirater
	: PluginBase
{
	// Public Methods
	public PluginAppirater()
		: base( DebugLog.Type.Advertizing, "Appirater" )
	{
		mIsReady = false;
	}

	~PluginAppirater()
	{
	}

	public override void Parse( XmlNode node )
	{
		mRateMeUrl = HdXmlUtils.GetString( node, "url", null );
	}

	public override void Initialize()
	{
		Disable();

		if( Enabled == false )
		{
			return;
		}

		HdDebug.Assert( string.IsNullOrEmpty( mRateMeUrl ) == false );

		// Setup defaults for not showing if user seen.
		Zenmetor.Appirater.Appirater.SetSettings( 0.0, 0, 1, 2.0, mRateMeUrl );
		AddMessage( string.Format( "Initialized.") );
	}

	public override void ApplicationEnteredForeground()
	{
		if( Enabled == false )
		{
			return;
		}

		Zenmetor.Appirater.Appirater.EnteredForeground();
	}

	public override void DebugPrint()
	{
		if( Enabled == false )
		{
			return;
		}

		AddMessage( string.Format( "URL: {0}", mRateMeUrl ) );
	}

	public void DebugShow()
	{
		if( Enabled == false )
		{
			return;
		}

		Zenmetor.Appirater.Appirater.RateApp();
		AddMessage( "Showing." );
	}

	public void SetReady( string title, string messageBody, string yes, string no, string later )
	{
		// SetReady is meant to run once; a second call trips this assertion. It does not check
		// Enabled.
		HdDebug.Assert( mIsReady == false );

		Zenmetor.Appirater.Appirater.SetStrings( title, messageBody, yes, no, later );
		Zenmetor.Appirater.Appirater.SetReady();
		mIsReady = true;

		// Replays the queued events: for example, three calls to UserDidSignificantEvent before
		// SetReady leave the count at 3, which gives three SDK calls here.
		for( int eventIndex = 0; eventIndex < mQueuedSignificantEventCount; ++eventIndex )
		{
			Zenmetor.Appirater.Appirater.UserDidSignificantEvent();
		}
	}

	public void UserDidSignificantEvent()
	{
		if( Enabled == false )
		{
			return;
		}

		if( mIsReady == false )
		{
			++mQueuedSignificantEventCount;
			return;
		}

		Zenmetor.Appirater.Appirater.UserDidSignificantEvent();
		AddMessage( "User did significant event." );
	}

	// Private Variables
	private string mRateMeUrl;
	private int mQueuedSignificantEventCount;
	private bool mIsReady;
}
