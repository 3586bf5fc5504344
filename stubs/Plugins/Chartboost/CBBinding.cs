/*
 * Stands in for the Chartboost ad SDK's CBBinding: the calls into the ad service. No ad is ever available here:
 * caching or showing an interstitial or the "more apps" page raises the matching load-failure event (NoAdFound, or
 * SessionNotStarted before init, or InternetUnavailable when offline); nothing is cached, shown or visible.
 */
using UnityEngine;

namespace Chartboost
{
	public static class CBBinding
	{
		private static bool _started;

		/// <summary>Starts an ad session for the app.</summary>
		public static void init(string appId, string appSignature) { _started = true; }

		/// <summary>Ends the ad session.</summary>
		public static void destroy() { _started = false; }

		public static void pause(bool paused) { }

		/// <summary>Closes a shown ad on the back key; returns whether one was closed (never, none is shown).</summary>
		public static bool onBackPressed() { return false; }

		public static void cacheInterstitial(string location) { CBManager.FailInterstitial(location, Error()); }

		public static bool hasCachedInterstitial(string location) { return false; }

		public static void showInterstitial(string location) { CBManager.FailInterstitial(location, Error()); }

		public static void cacheMoreApps() { CBManager.FailMoreApps(Error()); }

		public static bool hasCachedMoreApps() { return false; }

		public static void showMoreApps() { CBManager.FailMoreApps(Error()); }

		public static bool isImpressionVisible() { return false; }

		public static void forceOrientation(ScreenOrientation orientation) { }

		private static CBManager.CBImpressionError Error()
		{
			if (!_started) return CBManager.CBImpressionError.SessionNotStarted;
			if (Application.internetReachability == NetworkReachability.NotReachable) return CBManager.CBImpressionError.InternetUnavailable;
			return CBManager.CBImpressionError.NoAdFound;
		}
	}
}
