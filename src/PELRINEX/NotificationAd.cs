/*
 * Load hands a slot id to the bridge that DuAdNetworkBridge picked. Callback is the static hook
 * that receives view and click results.
 */
using System;
using UnityEngine;

namespace PELRINEX
{
	public sealed class NotificationAd : IDisposable
	{
		public static NotificationCallback Callback;

		public NotificationAd () {
		}

		public static void Load(int sid) 
		{
			DuAdNetworkBridge.Instance.LoadNotification(sid);
		}

		~NotificationAd() {
			Dispose (false);
		}

		public void Dispose() {
			Dispose (true);
			GC.SuppressFinalize (this);
		}

		private void Dispose(bool iAmBeingCalledFromDisposeAndNotFinalize) {
		}
	}
}
