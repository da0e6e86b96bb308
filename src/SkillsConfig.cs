/*
 * Holds the tries and skill levels that ApplyFrom copies into an engine config; all four default
 * to 10.
 */
using System;
using UnityEngine;
using lornelin.inventory;
[Serializable]
public class SkillsConfig
{
    public int TapTries = 10;
    public int SpeedLevel = 10;
    public int BoostLevel = 10;
    public int OfflineLevel = 10;

    public void ApplyToCore(PlayerCoreEngineConfig config)
    {

 
    }
}
