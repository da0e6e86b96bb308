// Plain stand-in for the Facebook SDK's analytics (Facebook.Unity.FB), not rebuilt: each call logs
// the event.
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static void Init() => Debug.Log("FB: Init");
        public static void LogAppEvent(string logEvent) => Debug.Log("FB: event " + logEvent);
    }
}
