/*
 * Picks the ad bridge once, when the class is first used. The Android bridge is used everywhere
 * except the macOS editor, which gets this class's no-op LoadNotification.
 */
using UnityEngine;

namespace PELRINEX
{
	internal class DuAdNetworkBridge: IDuAdNetworkBridge
	{
		public static readonly IDuAdNetworkBridge Instance;

		static DuAdNetworkBridge() 
		{
			Instance = createInstance ();
		}

		internal DuAdNetworkBridge ()
		{
		}

		private static IDuAdNetworkBridge createInstance ()
		{
			if (Application.platform != RuntimePlatform.OSXEditor) {
				return new DuAdNetworkBridgeAndroid();
			}

			return new DuAdNetworkBridge();
		}

		virtual public void LoadNotification(int sid) {}
	}
}
