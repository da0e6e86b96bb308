/*
 * Implements the Java INotificationCallback interface through AndroidJavaProxy. Java calls can
 * arrive off Unity's main thread, so the results are read and NotificationAd.Callback is invoked
 * through Loom's main-thread queue.
 */
using System;
using UnityEngine;

namespace PELRINEX
{
	internal class NotificationAdBridgeListenerProxy : AndroidJavaProxy
	{
		public NotificationAdBridgeListenerProxy() : base("com.dianxinos.outerads.ad.notification.INotificationCallback")
		{
		}

		/// <summary>
		/// AndroidJavaProxy matches calls by method name, so this must stay "result" even though it
		/// is private.
		/// </summary>
		private void result(AndroidJavaObject adResult)
		{
			Loom.QueueOnMainThread(new Action(() => {
				bool isSuccessfulView = adResult.Call<bool>("isSuccessfulView");
				bool isCallToActionClicked = adResult.Call<bool>("isCallToActionClicked");
				if (NotificationAd.Callback != null) {
					NotificationAd.Callback(isSuccessfulView, isCallToActionClicked);
				}
			}));
		}
	}
}
