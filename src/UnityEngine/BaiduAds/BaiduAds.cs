/*
 * Holds the video, interstitial and banner ad objects as static fields. Each object is created
 * with its own placement id, given handler delegates, and then told to load. Init always prepares
 * the video ad, but prepares the interstitial and banner only when isPremium is false. The Clean
 * methods dispose the objects without setting the fields back to null.
 */
using PELRINEX;
using UnityEngine;

namespace UnityEngine.BaiduAds
{
	public class BaiduAds
	{
		// video ad
		public static VideoAd videoAd;
		private static int VIDEO_PID = 163799;

		// interstitial ad
		public static InterstitialAd interstitialAd;
		private static int INTERSTITIAL_PID = 163800;

		// banner ad
		public static BannerAd bannerAd;
		private static int BANNER_PID = 163802;
		
		/// <summary>
		/// Read only by Init, so changing it later neither creates nor removes ads.
		/// </summary>
		public static bool isPremium;
		
		public static void Init()
		{
			AppRater.SetFirstShowTime(0);

			Loom.Current.StartUp();

			PrepareVideo();

			// In premium mode Init returns here, so interstitialAd and bannerAd keep whatever
			// value they had, which is null on a first call.
			if (isPremium)
				return;

			PrepareInterstitial();
			PrepareBanner();
		}

		public static void Cleanup()
		{
			if (interstitialAd != null)
				interstitialAd.Dispose();
			if (videoAd != null)
				videoAd.Dispose();
			if (bannerAd != null)
				bannerAd.Dispose();
		}

		public static void CleanBanner()
		{
			if (bannerAd != null)
				bannerAd.Dispose();
		}

		public static void CleanInterstitial()
		{
			if (interstitialAd != null)
				interstitialAd.Dispose();
		}
		
		#region InterstitialAd

		/// <summary>
		/// Handlers are also kept in static fields, so they stay reachable through the class and
		/// not only through the ad object.
		/// </summary>
		static PELRINEXInterstitialAdBridgeCallback
			interstitialAdDidReceivedCallBack;

		static PELRINEXInterstitialAdBridgeCallback
			interstitialAdDidPresentedCallBack;

		static PELRINEXInterstitialAdBridgeCallback
			interstitialAdWillDismissCallBack;

		static PELRINEXInterstitialAdErrorCallback
			interstitialAdDidFailToPresentWithErrorCallBack;

		static PELRINEXInterstitialAdBridgeCallback
			interstitialAdDidDismissWithClickedCallBack;

		private static void PrepareInterstitial()
		{
			// Each call builds a new object without disposing any previous one.
			interstitialAd = new InterstitialAd(INTERSTITIAL_PID);
			interstitialAdDidReceivedCallBack =
				delegate()
				{
				};
			// Each interstitial event gets a handler with an empty body. Assignment replaces any
			// handler set earlier.
			interstitialAd.InterstitialAdReceive =
				interstitialAdDidReceivedCallBack;
			interstitialAdDidDismissWithClickedCallBack =
				delegate()
				{
				};
			interstitialAd.InterstitialAdClicked =
				interstitialAdDidDismissWithClickedCallBack;
			interstitialAdWillDismissCallBack =
				delegate()
				{
				};
			interstitialAd.InterstitialAdDismissed =
				interstitialAdWillDismissCallBack;
			interstitialAdDidFailToPresentWithErrorCallBack =
				delegate(int errorCode)
				{
				};
			interstitialAd.InterstitialAdError =
				interstitialAdDidFailToPresentWithErrorCallBack;
			interstitialAdDidPresentedCallBack =
				delegate()
				{
				};
			interstitialAd.InterstitialAdPresent =
				interstitialAdDidPresentedCallBack;
			// Loading starts only after every handler is attached, so no event can arrive before
			// its handler exists.
			interstitialAd.LoadAd();
		}

		#endregion

		#region VideoAd

		private static PELRINEXVideoAdErrorCallback
			videoAdErrCallBack;

		private static PELRINEXVideoAdStartCallback
			videoAdStartCallBack;

		private static PELRINEXVideoAdPlayableCallback
			videoAdPlayableCallBack;

		/// <summary>
		/// Unlike the other Prepare methods, this one is public. Calling it again replaces videoAd
		/// and its handlers and starts a new load.
		/// </summary>
		public static void PrepareVideo()
		{
			videoAd = new VideoAd(VIDEO_PID);
			videoAdErrCallBack = delegate(int errCode)
			{
			};
			videoAd.VideoAdError = videoAdErrCallBack;

			videoAdStartCallBack = delegate()
			{
			};
			videoAd.VideoAdStart = videoAdStartCallBack;

			videoAdPlayableCallBack = delegate()
			{
			};
			videoAd.VideoAdPlayable = videoAdPlayableCallBack;

			videoAd.LoadAd();
		}
		
		#endregion

		#region BannerAd

		static PELRINEXBannerAdCallback
			bannerAdShowCallBack;

		static PELRINEXBannerAdErrorCallback
			bannerAdErrCallBack;

		static PELRINEXBannerAdCallback
			bannerAdClickCallBack;

		static void PrepareBanner()
		{
			bannerAd = new BannerAd(BANNER_PID, AdPosition.Bottom);
			bannerAdShowCallBack = delegate()
			{
			};
			// These assignments overwrite the event fields. That is why BaiduAdManager adds its
			// load and error handlers with += only after Init returns.
			bannerAd.BannerAdLoaded = bannerAdShowCallBack;

			bannerAdErrCallBack = delegate(string errorMessage)
			{
			};
			bannerAd.BannerAdError = bannerAdErrCallBack;

			bannerAdClickCallBack = delegate()
			{
				// The click handler only logs.
				Debug.Log("BannerAdClicked");
			};
			bannerAd.BannerAdClicked = bannerAdClickCallBack;

			bannerAd.LoadAd();
		}
		#endregion
	}
}
