/*
 * Forwards gameplay events to GameAnalytics and the Facebook SDK through static methods. Init runs
 * on its own when the runtime loads, so both SDKs are set up before any event is sent. Race start
 * and finish are sent as GameAnalytics progression events under "game", and the finish carries the
 * score. Reward claims and upgrades are sent as design events, and each event is mirrored as a
 * Facebook app event.
 */
using System;
using Facebook.Unity;
using GameAnalyticsSDK;
using UnityEngine;

public class Analytic
{
    [RuntimeInitializeOnLoadMethod]
    public static void Init()
    {
        Debug.Log(">>> Init analytics...");

        GameAnalytics.Initialize(); //Used for event analytics
        FB.Init();
    }

    public static void StartRace() {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "game");
        FB.LogAppEvent("game_start");
    }

    public static void FinishRace(int score) {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "game", score);
        FB.LogAppEvent("game_finish");
    }

    public static void LogException(Exception ex) {
    }
    
    public static void ClaimDoubleReward()
    {
        GameAnalytics.NewDesignEvent("ClaimDoubleReward");
        FB.LogAppEvent("ClaimDoubleReward");
    }

    public static void PlayMiniGameWithAds()
    {
    }

    public static void LogError(string error)
    {
    }
    
    public static void SwitchWithNitro(bool nitro)
    {
    }

    public static void UserUpgrade(string part, int toLevel) {
        // GameAnalytics design ids use ':' to separate hierarchy levels, and the Facebook name
        // uses '_' instead. For example, part "Engine" and level 3 give "Upgrade_Engine:3" and
        // "Upgrade_Engine_3".
        GameAnalytics.NewDesignEvent("Upgrade_" + part + ":" + toLevel);
        FB.LogAppEvent("Upgrade_"+part+"_"+toLevel);
    }

    public static void MiniGameWon(int amount) {
    }
    
    public static void ConfigDownloaded()
    {
    }
    
    public static void HaveDeviceNotifyToken()
    {
    }

    public static void UnlockedWorld(int wrldId) {
    }

    public static void SelectWorld(int wrldId) {
    }
}
