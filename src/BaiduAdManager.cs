/*
 * Connects game code to the ad layer. Start records premium mode, initializes the ads, hooks
 * banner load and error events, and watches for a premium purchase. After that, static methods
 * show or request video, interstitial and banner ads. The banner calls reach the per-object
 * bannerShown flag through the static instance, so before Start runs they only log and return.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.BaiduAds;

public class BaiduAdManager : MonoBehaviour
{
	/// <summary>
	/// Invoked at the end of Start, so a subscriber must be set before Start runs.
	/// </summary>
	public static Action onInitialized = null;

	private bool bannerShown;
	private WaitForSeconds waitSec = new WaitForSeconds(1);

	private const int attemptsToLoadBanner = 3;
	/// <summary>
	/// Counts banner reload retries. It is never reset, so the retry budget covers the whole
	/// lifetime of the object.
	/// </summary>
	private int attemptsExecuted;

	private static BaiduAdManager instance { get; set; }

	void Start()
	{
		instance = this;

		// Init skips interstitial and banner setup when isPremium is true, so isPremium has to be
		// set before Init. Init must also run before the += lines below, because it assigns the
		// banner event fields and would drop any handlers added earlier.
		BaiduAds.isPremium = GameData.Instance.PremiumMode;
		BaiduAds.Init();

		if (!GameData.Instance.PremiumMode)
		{
			if (BaiduAds.bannerAd != null)
			{
				BaiduAds.bannerAd.BannerAdError  += OnBannerError;
				BaiduAds.bannerAd.BannerAdLoaded += OnBannerLoaded;
			}
			GameData.Instance.ObserveEveryValueChanged(x => x.PremiumMode).Subscribe(OnPremiumPurchased);
		}

		onInitialized?.Invoke();
	}

	public static void ShowRewardedVideo(Action<bool> result)
	{
		if (BaiduAds.videoAd == null || !BaiduAds.videoAd.IsAdPlayable())
		{
			result?.Invoke(false);
			return;
		}

		// The assignment replaces any earlier end handler, so only the latest caller receives a
		// result. That result is whether the view completed; the click flag is ignored.
		BaiduAds.videoAd.VideoAdEnd = (isSuccessfulView, isCallToActionClicked) => { result?.Invoke(isSuccessfulView); };
		BaiduAds.videoAd.PlayAdVideo();
	}

	public static bool IsRewardVideoAvailable()
	{
		return BaiduAds.videoAd != null && BaiduAds.videoAd.IsAdPlayable();
	}

	public static void ShowInterstital()
	{
		if (GameData.Instance.PremiumMode || BaiduAds.interstitialAd == null)
			return;

		if (BaiduAds.interstitialAd.IsReadyToShow())
		{
			BaiduAds.interstitialAd.ShowAd();
		}
	}

	public static void ShowBannerAd()
	{
		if (instance == null)
		{
			Debug.Log("[ShowBannerAd]instance is null");
			return;
		}

		if (GameData.Instance.PremiumMode)
		{
			Debug.Log("[ShowBannerAd]activated premium mode");
			return;
		}

		if (instance.bannerShown)
		{
			Debug.Log("[ShowBannerAd]banner is shown");
			return;
		}

		// The flag is set even when bannerAd is null, so later show requests are skipped until
		// HideBannerAd clears it.
		instance.bannerShown = true;

		if (BaiduAds.bannerAd != null)
		{
			BaiduAds.bannerAd.Show();
		}
	}

	public static void HideBannerAd()
	{
		if (instance == null)
		{
			Debug.Log("[HideBannerAd]instance is null");
			return;
		}

		if (!instance.bannerShown)
		{
			Debug.Log("[HideBannerAd]banner is hidden");
			return;
		}

		instance.bannerShown = false;

		if (BaiduAds.bannerAd != null)
		{
			BaiduAds.bannerAd.HideAd();
		}
	}

	public static void RequestVideoAd()
	{
		Debug.LogWarning($"[RequestVideoAd()]");
		if (BaiduAds.videoAd != null)
		{
			BaiduAds.videoAd.LoadAd();
		}
	}

	public static void RequestInterstitialAd()
	{
		Debug.LogWarning($"[RequestInterstitialAd()]");
		if (BaiduAds.interstitialAd != null)
		{
			BaiduAds.interstitialAd.LoadAd();
		}
	}

	public static void RequestBannerAd()
	{
		Debug.Log("[RequestBannerAd()]");
		if (BaiduAds.bannerAd != null)
		{
			BaiduAds.bannerAd.LoadAd();
		}
	}

	void OnBannerLoaded()
	{
		Debug.Log("OnBannerLoaded");

		// A banner that loads while the tutorial or daily screen is up is not shown.
		if (GameData.Instance.showingTutorial || GameData.Instance.showingDaily)
			return;

		ShowBannerAd();
	}

	void OnBannerError(string errorMessage)
	{
		Debug.LogFormat("OnBannerError: {0}", errorMessage);

		HideBannerAd();

		// Errors one to three each schedule a reload one second later. On the fourth error
		// attemptsExecuted is 3, so the handler unsubscribes and retries stop.
		if (attemptsExecuted >= attemptsToLoadBanner)
		{
			BaiduAds.bannerAd.BannerAdError -= OnBannerError;
			return;
		}

		attemptsExecuted++;
		StartCoroutine(WaitAndExec(waitSec, RequestBannerAd));
	}

	void OnApplicationQuit()
	{
		BaiduAds.Cleanup();
	}

	IEnumerator WaitAndExec(YieldInstruction duration, Action onWaitFinishedCallback)
	{
		yield return duration;
		onWaitFinishedCallback?.Invoke();
	}

	void OnPremiumPurchased(bool isPremium)
	{
		Debug.Log("is premium = " + isPremium);
		if (!isPremium)
			return;

		// Hiding first clears bannerShown before the banner and interstitial are disposed. The
		// video ad is kept for rewarded views.
		HideBannerAd();

		BaiduAds.CleanBanner();
		BaiduAds.CleanInterstitial();
	}
}
