/*
 * Stands in for the Chartboost ad SDK's CBManager: the static events by which the ad service answers. In this
 * stand-in no ad is ever available, so only the failure events are ever raised (by CBBinding).
 */
using System;

namespace Chartboost
{
	public static class CBManager
	{
		/// <summary>Why an ad could not be loaded or shown.</summary>
		public enum CBImpressionError { InternetUnavailable, NoAdFound, SessionNotStarted }

		public static event Action<string, CBImpressionError> didFailToLoadInterstitialEvent;
		public static event Action<string> didCacheInterstitialEvent;
		public static event Action<string> didShowInterstitialEvent;
		public static event Action<string> didClickInterstitialEvent;
		public static event Action<string> didCloseInterstitialEvent;
		public static event Action<string> didDismissInterstitialEvent;
		public static event Action<CBImpressionError> didFailToLoadMoreAppsEvent;
		public static event Action didCacheMoreAppsEvent;
		public static event Action didShowMoreAppsEvent;
		public static event Action didClickMoreAppsEvent;
		public static event Action didCloseMoreAppsEvent;
		public static event Action didDismissMoreAppsEvent;

		internal static void FailInterstitial(string location, CBImpressionError error)
		{
			if (didFailToLoadInterstitialEvent != null) didFailToLoadInterstitialEvent(location, error);
		}

		internal static void FailMoreApps(CBImpressionError error)
		{
			if (didFailToLoadMoreAppsEvent != null) didFailToLoadMoreAppsEvent(error);
		}
	}
}
