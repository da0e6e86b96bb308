// Plain stand-in for the ads SDK's native part (PELRINEX), not an ad service: LoadAd answers on a
// later frame through the assigned callbacks (a video becomes playable, an interstitial ready, a
// banner loaded); a played video ends as watched; Show, Hide and Dispose log.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PELRINEX
{
    public delegate void PELRINEXVideoAdErrorCallback(int errorCode);
    public delegate void PELRINEXVideoAdStartCallback();
    public delegate void PELRINEXVideoAdPlayableCallback();
    public delegate void PELRINEXVideoAdEndCallback(bool isSuccessfulView, bool isCallToActionClicked);
    public delegate void PELRINEXInterstitialAdBridgeCallback();
    public delegate void PELRINEXInterstitialAdErrorCallback(int errorCode);
    public delegate void PELRINEXBannerAdCallback();
    public delegate void PELRINEXBannerAdErrorCallback(string errorMessage);
    public delegate void NotificationCallback(bool isSuccessfulView, bool isCallToActionClicked);

    public enum AdPosition { Top, Bottom }

    public interface IDuAdNetworkBridge
    {
        void LoadNotification(int sid);
    }

    internal class DuAdNetworkBridgeAndroid : DuAdNetworkBridge
    {
        public override void LoadNotification(int sid) => Debug.Log("Ads stand-in: notification ad " + sid + " requested");
    }

    public sealed class VideoAd : IDisposable
    {
        private readonly int pid;
        private bool playable;
        private bool disposed;

        public PELRINEXVideoAdErrorCallback VideoAdError;
        public PELRINEXVideoAdStartCallback VideoAdStart;
        public PELRINEXVideoAdPlayableCallback VideoAdPlayable;
        public PELRINEXVideoAdEndCallback VideoAdEnd;

        public VideoAd(int pid)
        {
            this.pid = pid;
        }

        /// <summary>
        /// Loading never fails here, so VideoAdError is never raised, where a real ad network can
        /// report an error code.
        /// </summary>
        public void LoadAd() => Loom.QueueOnMainThread(() =>
        {
            if (!disposed)
            {
                playable = true;
                VideoAdPlayable?.Invoke();
            }
        });

        public bool IsAdPlayable() => playable && !disposed;

        public void PlayAdVideo()
        {
            if (!IsAdPlayable())
            {
                return;
            }
            playable = false;
            Debug.Log("Ads stand-in: video " + pid + " played");
            VideoAdStart?.Invoke();
            // No playback time passes: the end comes one frame after VideoAdStart and never
            // reports a click.
            Loom.QueueOnMainThread(() => VideoAdEnd?.Invoke(true, false));
        }

        public void Dispose()
        {
            disposed = true;
            Debug.Log("Ads stand-in: video " + pid + " disposed");
        }
    }

    public sealed class InterstitialAd : IDisposable
    {
        private readonly int pid;
        private bool ready;
        private bool disposed;

        public PELRINEXInterstitialAdBridgeCallback InterstitialAdReceive;
        public PELRINEXInterstitialAdBridgeCallback InterstitialAdClicked;
        public PELRINEXInterstitialAdBridgeCallback InterstitialAdDismissed;
        public PELRINEXInterstitialAdErrorCallback InterstitialAdError;
        public PELRINEXInterstitialAdBridgeCallback InterstitialAdPresent;

        public InterstitialAd(int pid)
        {
            this.pid = pid;
        }

        public void LoadAd() => Loom.QueueOnMainThread(() =>
        {
            if (!disposed)
            {
                ready = true;
                InterstitialAdReceive?.Invoke();
            }
        });

        public bool IsReadyToShow() => ready && !disposed;

        public void ShowAd()
        {
            if (!IsReadyToShow())
            {
                return;
            }
            ready = false;
            Debug.Log("Ads stand-in: interstitial " + pid + " shown");
            InterstitialAdPresent?.Invoke();
            // Dismissed follows Present at once, with no time on screen; InterstitialAdClicked and
            // InterstitialAdError are never raised here.
            InterstitialAdDismissed?.Invoke();
        }

        public void Dispose()
        {
            disposed = true;
            Debug.Log("Ads stand-in: interstitial " + pid + " disposed");
        }
    }

    public sealed class BannerAd : IDisposable
    {
        private readonly int pid;
        private bool disposed;

        public PELRINEXBannerAdCallback BannerAdLoaded;
        public PELRINEXBannerAdErrorCallback BannerAdError;
        public PELRINEXBannerAdCallback BannerAdClicked;

        /// <summary>
        /// The position is ignored and nothing is drawn, so Show and HideAd only change IsShown;
        /// BannerAdError and BannerAdClicked are never raised.
        /// </summary>
        public BannerAd(int pid, AdPosition position)
        {
            this.pid = pid;
        }

        public bool IsShown { get; private set; }

        public void LoadAd() => Loom.QueueOnMainThread(() =>
        {
            if (!disposed)
            {
                BannerAdLoaded?.Invoke();
            }
        });

        public void Show()
        {
            if (!disposed)
            {
                IsShown = true;
                Debug.Log("Ads stand-in: banner " + pid + " shown");
            }
        }

        public void HideAd()
        {
            IsShown = false;
            Debug.Log("Ads stand-in: banner " + pid + " hidden");
        }

        public void Dispose()
        {
            disposed = true;
            IsShown = false;
            Debug.Log("Ads stand-in: banner " + pid + " disposed");
        }
    }

    public static class AppRater
    {
        public static void SetFirstShowTime(int time)
        {
        }

        public static void ShowRatingDialog() => Debug.Log("Ads stand-in: rating dialog shown");
    }

    /// <summary>Runs queued actions on the main loop, one frame later.</summary>
    public class Loom : MonoBehaviourSingleton<Loom>
    {
        private readonly List<Action> queue = new List<Action>();

        public static Loom Current => GetSingleton();

        public void StartUp()
        {
        }

        public static void QueueOnMainThread(Action action) => Current.queue.Add(action);

        private void Update()
        {
            Action[] now = queue.ToArray();
            queue.Clear();
            foreach (Action a in now)
            {
                a();
            }
        }
    }
}
