/*
 * Holds the game's balance data as one object graph filled by JSON deserialization: car skins,
 * gear timing, worlds with their segments, and upgrade sections. Each upgrade section feeds its
 * start value and a level into an UpgradeFormula to get that level's price or stat. Level prices
 * pass through PriceForLevel. The static Current instance is the shared copy, replaced wholesale
 * on each load.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfigData {
    public class CarSkinsConfigData {
        public List<CarSkin> CarSkinsList;
    }
    public class CarSkin {
        public int SkinId;
        public int SkinPrice;
    }

    public class GearsConfigDataList {
        public List<GearsConfigData> GearsConfigList;
    }

    public class WorldConfigDataList {
        public List<WorldConfigData> WorldConfigList;

        /// <summary>
        /// Returns null when no world has the given id, since List.Find yields the default for
        /// reference types.
        /// </summary>
        public WorldConfigData GetById(int id) {
            return WorldConfigList.Find(w => w.WorldId == id);
        }
    }

    public class WorldConfigData {
        public int WorldId;
        public string Name;
        public List<SegmentConfigData> SegmentConfigList;

        /// <summary>
        /// Taken from the last segment in the list, so the list must be non-empty or indexing
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public int UnlockDistance {
            get { return SegmentConfigList[SegmentConfigList.Count- 1].UnlockDistance; }
        }
    }
    
    public class SegmentConfigData {
        public int UnlockDistance;
        public int EnemyLevel;
        public int MaxGears;
        public int MaxEngine;
        public int MaxNitro;
        public string EnemyName;
    }
    
    public class OfflineData {
        public float StartCoins;
        public float StartPrice;
        public UpgradeFormula Price;
        /// <summary>
        /// With every coefficient left at zero, Calculate returns 0, so GetKoeff yields 0 until
        /// real coefficients are set; Price has no default and must be set before GetPrice is
        /// called.
        /// </summary>
        public UpgradeFormula Koeff = new UpgradeFormula();
        public float GetPrice(float level) => Price.Calculate(StartPrice, level);
        public float GetKoeff(float level) => Koeff.Calculate(StartCoins, level);
    }

    public class GearsConfigData {
        public int Gear;
        public float TotalTime;
        public float GoodTime;
        public float PerfectTime;
        public float TimePower;
        
        public float GoodKoeff;
        public float PerfectKoeff;
        public float[] BadKoeff;

        public float NitroTime;
        public float StartAmount;
    }
    
    public class NitroConfigData {
        public float StartPower;
        public float StartPrice;
        public UpgradeFormula Power;
        public UpgradeFormula Price;
        public float GetPrice(float level) {
            return PriceForLevel(Price.Calculate(StartPrice, level));
        }
        public float GetPower(float level) => Power.Calculate(StartPower, level);
    }
    
    public class GearsUpgradeData {
        public int MaxGears;
        public float StartPrice;
        public UpgradeFormula Price;
        public float GetPrice(float level) {
            return PriceForLevel(Price.Calculate(StartPrice, level));
        }
    }
    
    public class SpeedConfigData {
        public float StartMax;
        public float StartPrice;
        public UpgradeFormula MaxSpeed;
        public UpgradeFormula Price;
        
        public float GetPrice(float level) => PriceForLevel(Price.Calculate(StartPrice, level));
        public float GetSpeed(float level) => MaxSpeed.Calculate(StartMax, level);
    }

    public class EngineConfigData {
        public float StartAcc;
        public float StartPrice;
        public UpgradeFormula Acc;
        public UpgradeFormula Price;
        public float GetPrice(float level) {
            return PriceForLevel(Price.Calculate(StartPrice, level));
        }
        public float GetAcc(float level) => Acc.Calculate(StartAcc, level);
    }

    public class UpgradeFormula {
        public float A;
        public float B;
        public float C;
        public float D;
        public float E;
        public float F;
        public float G;

        /// <summary>
        /// Computes (baseValue^A + B*kTimes) * (kTimes^C * D + E) + F * kTimes^G. Example:
        /// baseValue 100, kTimes 2, A 1, B 10, C 1, D 0.5, E 1, F 0 gives (100 + 20) * (1 + 1) =
        /// 240.
        /// </summary>
        public float Calculate(float baseValue, float kTimes) {
            float a = Mathf.Pow(baseValue, A) + B * kTimes;
            float b = Mathf.Pow(kTimes, C) * D + E;
            return a*b + F * Mathf.Pow(kTimes,G);
        }
    }

    public class DistancePriceData
    {
        public float Constant;
        public float Distance;
        public UpgradeFormula Koeff;

        /// <summary>
        /// The distance is the formula's base value and step its multiplier; the int cast truncates
        /// toward zero, so 12.9 becomes 12.
        /// </summary>
        public int GetPrice(float distance, float step = 1) => (int)PriceForDistance(Koeff.Calculate(distance, step));
    }

    /// <summary>
    /// Both return their input unchanged; level prices and the distance price are routed through
    /// them.
    /// </summary>
    public static float PriceForLevel(float p) => p;
    public static float PriceForDistance(float p) => p;

    public ConfigData.CarSkinsConfigData CarSkinsConfig;
    public ConfigData.GearsConfigDataList GearsConfig;
    public ConfigData.EngineConfigData Engine;
    public ConfigData.SpeedConfigData Speed;
    public ConfigData.NitroConfigData Nitro;
    public ConfigData.GearsUpgradeData Gears;
    public ConfigData.DistancePriceData DistancePrice;
    public ConfigData.OfflineData Offline;
    public ConfigData.WorldConfigDataList WorldsConfig;

    /// <summary>
    /// CarSkinsConfig and DistancePrice are not created here and stay null until assigned, and the
    /// lists inside the created sections also start null.
    /// </summary>
    public ConfigData() {
        this.GearsConfig = new ConfigData.GearsConfigDataList();
        this.Engine = new ConfigData.EngineConfigData();
        this.Speed = new ConfigData.SpeedConfigData();
        this.Nitro = new ConfigData.NitroConfigData();
        this.Gears = new ConfigData.GearsUpgradeData();
        this.Offline = new ConfigData.OfflineData();
        this.WorldsConfig = new ConfigData.WorldConfigDataList();
    }

    /// <summary>
    /// ConfigManager assigns a freshly deserialized object here rather than editing fields in
    /// place.
    /// </summary>
    public static ConfigData Current = new ConfigData();
}
