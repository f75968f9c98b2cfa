// Stand-ins for the ad plug-ins: Unity Ads, AdMob and Chartboost. Unity Ads is supported, ready
// once initialized with a game id, and every ad it shows is watched to the end. AdMob loads finish
// on the next frame unless the ad was destroyed first. Chartboost has an ad once it was cached.
// Showing prints "[ads] ...".
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Advertisements {

	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static bool isSupported {
			get { return true; }
		}

		public static bool isInitialized { get; private set; }

		public static bool isShowing { get; private set; }

		public static void Initialize (string gameId, bool testMode) {
			isInitialized = !string.IsNullOrEmpty (gameId);
		}

		public static bool IsReady (string placementId) {
			return isInitialized;
		}

		public static void Show (string zoneId, ShowOptions options) {
			Console.WriteLine ("[ads] unity ads " + zoneId + " shown and watched to the end");
			isShowing = true;
			options.resultCallback (ShowResult.Finished);
			isShowing = false;
		}
	}
}

namespace GoogleMobileAds.Api {

	public class AdRequest {
		public class Builder {
			public AdRequest Build () {
				return new AdRequest ();
			}
		}
	}

	public class AdSize {
		public static readonly AdSize Banner = new AdSize ();
	}

	public enum AdPosition { Bottom }

	// What an interstitial and a banner share: a load that finishes on the next frame, unless the ad
	// was destroyed.
	public class AdView {
		protected readonly string adUnitId;
		protected bool loaded;
		bool destroyed;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<EventArgs> OnAdFailedToLoad;

		protected AdView (string adUnitId) {
			this.adUnitId = adUnitId;
		}

		public void LoadAd (AdRequest request) {
			Host.nextFrame.Add (() => {
				if (destroyed)
					return;
				loaded = true;
				if (OnAdLoaded != null)
					OnAdLoaded (this, EventArgs.Empty);
			});
		}

		public void Destroy () {
			Console.WriteLine ("[ads] admob " + adUnitId + " destroyed");
			destroyed = true;
			loaded = false;
		}
	}

	public class InterstitialAd : AdView {
		public InterstitialAd (string adUnitId) : base (adUnitId) {
		}

		public bool IsLoaded () {
			return loaded;
		}

		// An interstitial shows once.
		public void Show () {
			Console.WriteLine ("[ads] admob interstitial " + adUnitId + " shown");
			loaded = false;
		}
	}

	public class BannerView : AdView {
		public BannerView (string adUnitId, AdSize size, AdPosition position) : base (adUnitId) {
		}

		public void Show () {
			Console.WriteLine ("[ads] admob banner " + adUnitId + " shown");
		}

		public void Hide () {
			Console.WriteLine ("[ads] admob banner " + adUnitId + " hidden");
		}
	}
}

namespace ChartboostSDK {

	public class CBLocation {
		public static readonly CBLocation Default = new CBLocation ();
	}

	public static class Chartboost {
		static readonly HashSet<string> cached = new HashSet<string> ();

		public static bool hasInterstitial (CBLocation location) {
			return cached.Contains ("interstitial");
		}

		public static void cacheInterstitial (CBLocation location) {
			cached.Add ("interstitial");
		}

		public static void showInterstitial (CBLocation location) {
			Show ("interstitial");
		}

		public static bool hasMoreApps (CBLocation location) {
			return cached.Contains ("more apps");
		}

		public static void cacheMoreApps (CBLocation location) {
			cached.Add ("more apps");
		}

		public static void showMoreApps (CBLocation location) {
			Show ("more apps");
		}

		static void Show (string ad) {
			Console.WriteLine ("[ads] chartboost " + ad + " shown");
			cached.Remove (ad);
		}
	}
}
