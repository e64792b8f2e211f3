/*
 * Offers a one-time static setup and an offerwall opener, both forwarding to the nested platform
 * class. Init passes on the user id and integration code, and starts a balance check only when
 * client-side reward is requested.
 */
using System;
using UnityEngine;

namespace Zenmetor
{
	public static class TrialPay
	{
		#region Nested type: Logger

		private class Logger : LoggerSingleton<Logger>
		{
			public Logger()
			{
				SetLoggerName("Package.TrialPay");
			}
		}

		#endregion

		#region Nested type: platform

		private static class platform
		{
			public static void SetSid(string sid)
			{
			}


			public static void RegisterVic(string vic)
			{
			}


			public static void OpenOfferwall()
			{
			}


			public static void InitiateBalanceCheck()
			{
			}
		}

		#endregion

		public static event Action onOfferwallClosed;

		public static event Action<uint> onReward;

		private const string _touchPointName = "TrialPay campaign";
		private static bool _isInitialized;
		private static bool _needToCheckBalance;

		/// <summary>
		/// Same as the three-argument overload with a null user id.
		/// </summary>
		public static void Init(string touchPointIntegrationCode, bool clientSideReward)
		{
			Init(null, touchPointIntegrationCode, clientSideReward);
		}

		public static void Init(string userId, string touchPointIntegrationCode, bool clientSideReward)
		{
			// Later calls change nothing, even with different arguments; the flag is set only
			// after the platform calls return.
			if (!_isInitialized)
			{
				_needToCheckBalance = clientSideReward;

                platform.SetSid(userId);
				platform.RegisterVic(touchPointIntegrationCode);

				if (_needToCheckBalance)
                    platform.InitiateBalanceCheck();

				_isInitialized = true;
			}
		}

		/// <summary>
		/// Does not check _isInitialized, so it forwards even before Init.
		/// </summary>
		public static void OpenOfferwall()
		{
            platform.OpenOfferwall();
		}
	}
}
