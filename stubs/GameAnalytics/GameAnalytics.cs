// Plain stand-in for the GameAnalytics SDK (GameAnalyticsSDK), not rebuilt: each call logs the
// event with its values.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined, Start, Complete, Fail }

    public static class GameAnalytics
    {
        public static void Initialize() => Debug.Log("GameAnalytics: Initialize");
        public static void NewProgressionEvent(GAProgressionStatus status, string progression01) => Debug.Log($"GameAnalytics: progression {status} {progression01}");
        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, int score) => Debug.Log($"GameAnalytics: progression {status} {progression01} score {score}");
        public static void NewDesignEvent(string eventName) => Debug.Log("GameAnalytics: design " + eventName);
    }
}
