/*
 * Holds the player's saved progress as one lazily created shared object: coin balance, skins,
 * settings, tutorial flags, the offline upgrade level and one WorldData per unlocked world, each
 * with its own CarInfo upgrade levels. The whole object is written to PlayerPrefs as Json.NET text
 * under a single key, and Instance loads it on first access or seeds defaults through Init. Most
 * mutators change a field and call Save at once, so the stored copy follows each change. Upgrade
 * methods read prices from ConfigData.Current, pay through DeductCoins, raise the level, save and
 * report to Analytic. World unlocking runs from SetDistance through IsNextWorldAvailable, adding
 * the next WorldData once the current world's best distance reaches its configured unlock
 * distance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Текущее состояние игрока.
/// Содержит в себе состояние апгрейдов и баланс игрока
/// </summary>
public class GameData
{
    /// <summary>
    /// Именник блока сохранения. В случае, если будет нужно произвести полный сброс (например изменится кд меотда сохранения),
    /// то меняем версию сохранения, для сброса данных.
    /// </summary>
    private static string version = "001";
    /// <summary>
    /// Being static, this key is not part of the saved JSON; with no namespace on the type it reads
    /// "GameData_save_v001", and both Save and LoadOrCreate use it.
    /// </summary>
    private static string blockName = typeof (GameData).FullName + "_save_v" + version;

    /// <summary>
    /// AddCoins and DeductCoins change this balance and save in the same call; UpgradeButtonUI
    /// watches this field to refresh its buttons.
    /// </summary>
    public int Coins;
    public int CarSkinId = 1;

    /// <summary>
    /// Skin 1 is owned from the start, and SetSkinId accepts only ids found in this set.
    /// </summary>
    public HashSet<int> AvailableCarSkins = new HashSet<int>() { 1 };

    public bool SoundEnabled;

    public bool VibroEnabled;

    /// <summary>
    /// Время последней активности игрока
    /// </summary>
    public DateTime LastDailyActivity = DateTime.Now;

    /// <summary>
    /// Флаг, сигнализирующий о том, что необходимо обноить время последней активности
    /// </summary>
    public bool isDailyUpdateNeeded = true;
    
    public bool FirstTimePurchased;

    public bool newWorldUnlocked;

    public bool tutorialIsNeeded = true;
    public bool activeTutorialNeeded = true;
    public bool tooEarlyLabelIsNeeded = true;
    public bool canBeUpgradedIsNeeded = true;
    /// <summary>
    /// The offline level is global rather than per world and starts at 1, where car levels start at
    /// 0; WorldData.SaveItem and GetItem route the Offline type here.
    /// </summary>
    public int OfflineLevel = 1;

    public long LastMiniGamePlay;

    public int LastMaxReward;

    /// <summary>
    /// Set at construction, but on load the saved value replaces it, so it keeps the first launch
    /// time for as long as the save exists.
    /// </summary>
    public DateTime FirstActivity = DateTime.Now;

    public bool PremiumMode;
    public DailyReward dailyReward;

    public int PushTriggerCounter;
    public int LastLocalNotificationId;

    public int launchCount;
    
    /// <summary>
    /// JsonIgnore keeps these two runtime flags out of the save, so they start false on each
    /// launch.
    /// </summary>
    [JsonIgnore]
    public bool showingTutorial;//Стоит ли показывать туториал для медиаэкранов
    [JsonIgnore]
    public bool showingDaily;

    /// <summary>
    /// Progress kept per unlocked world: best and recent distances, the current segment and the
    /// car's upgrade levels, saved as part of GameData.Worlds.
    /// </summary>
    [Serializable]
    public class WorldData
    {
        public int MaxDistance;

        public int id = 1;

        public int CurrentSegmentId;

        /// <summary>
        /// Recent distances, oldest first; SetDistance trims the list as it grows.
        /// </summary>
        public List<int> LatestDistances;
        public const int DistanceHistory = 10;
        public CarInfo car;

        public WorldData()
        {
            // The capacity only preallocates space; the list itself starts empty.
            LatestDistances = new List<int>(DistanceHistory);
            car = new CarInfo();
        }


        /// <summary>
        /// Устанавливает текущую дистанцию
        /// </summary>
        /// <param name="newDistance">сгенерирование расстояния</param>
        /// <returns>Возвращает true если установлен новый рекорд</returns>
        internal bool SetDistance(int newDistance)
        {
            bool isNewRecord = false;
            if (newDistance > MaxDistance)
            {
                isNewRecord = true;
                MaxDistance = newDistance;
            }

            // Append, then trim: with DistanceHistory 10, the tenth entry brings Count to 10 and
            // removes index 0, so the list holds at most nine values after each call.
            LatestDistances.Add(newDistance);
            if (LatestDistances.Count >= DistanceHistory)
            {
                LatestDistances.RemoveAt(0);
            }


            // Saves the whole shared GameData, so this world has to be one of the entries in
            // Instance.Worlds for the change to be stored.
            Instance.Save();
            return isNewRecord;
        }

        public ConfigData.WorldConfigData GetConfig()
        {
            // Looked up by world id, whereas GamePlayManager indexes the same config list by
            // position.
            return ConfigData.Current.WorldsConfig.GetById(id);
        }

        public override string ToString()
        {
            if (car == null)
            {
                return string.Format(" Car is null ");
            }
            // Short log form of the three car levels, printed by UpgradeButtonUI when the current
            // world changes.
            return string.Format("S:{0} T:{1} B:{2} ", car.SpeedLevel, car.TriesLevel, car.BoostLevel);
        }

        internal void SaveItem(Enum type, int currentProgressLevel)
        {
            // This is an unboxing cast, so type must hold an InventoryTypes value or it throws
            // InvalidCastException; types not listed below are ignored.
            var realType = (InventoryTypes) type;
            switch (realType)
            {
                case InventoryTypes.Speed:
                    car.SpeedLevel = currentProgressLevel;
                    break;
                case InventoryTypes.Boost:
                    car.BoostLevel = currentProgressLevel;
                    break;
                case InventoryTypes.Tries:
                    car.TriesLevel = currentProgressLevel;
                    break;
                case InventoryTypes.Offline:
                    // Offline is not stored on the car, so this writes the global level shared by
                    // all worlds.
                    GameData.Instance.OfflineLevel = currentProgressLevel;
                    break;
            }
        }

        internal int GetItem(Enum type)
        {
            var realType = (InventoryTypes)type;

            switch (realType)
            {
                case InventoryTypes.Speed:
                    return car.SpeedLevel;
                case InventoryTypes.Boost:
                    return car.BoostLevel;
                case InventoryTypes.Tries:
                    return car.TriesLevel;
                case InventoryTypes.Offline:
                    return GameData.Instance.OfflineLevel;
                default:
                    // Unlisted types read as level 0.
                    return 0;
            }
        }
    }


    public float GetCurrentOfflineKoeff()
    {
        // Config value at the current offline level; GetNextOfflinePrice looks one level ahead.
        return ConfigData.Current.Offline.GetKoeff(OfflineLevel);
    }

    public int GetNextOfflinePrice()
    {
        return (int)ConfigData.Current.Offline.GetPrice(OfflineLevel + 1);
    }

    public bool UpgradeOfflineLevel(bool skipWithdraw = false)
    {
        var newIdx = OfflineLevel + 1;
        var itemPrice = ConfigData.Current.Offline.GetPrice(newIdx);
        // The balance check runs first, then DeductCoins, which saves and can still refuse, so the
        // level only rises after a successful payment.
        if (Instance.Coins >= itemPrice)
        {
            if (Instance.DeductCoins((int)itemPrice))
            {
                // This second Save stores the new level; the first one happened inside
                // DeductCoins.
                OfflineLevel = OfflineLevel + 1;
                Save();
                Analytic.UserUpgrade("Offline", OfflineLevel);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Null when CurrentWorldId has no entry in Worlds. The CurrentSegmentId setter depends on a
    /// match existing.
    /// </summary>
    [JsonIgnore]
    public WorldData CurrentWorld { get { return Worlds.Find(p => p.id == CurrentWorldId); } }
    /// <summary>
    /// Unlocked worlds in unlock order; an id present here is what counts as unlocked. Init seeds
    /// id 1 and SetDistance appends the next id.
    /// </summary>
    public List<WorldData> Worlds;

    /// <summary>
    /// Selects an entry of Worlds by id; SetCurrentWorld and Init assign it, and GamePlayManager
    /// passes each change to its world builder.
    /// </summary>
    public int CurrentWorldId = 1;

    /// <summary>
    /// Upgrade levels of one world's car; the getters turn a level into config values, and each
    /// Upgrade method buys the next level with the shared coin balance.
    /// </summary>
    public class CarInfo
    {
        public int SpeedLevel;
        public int TriesLevel;
        public int BoostLevel = 0;

        public float GetCurrentEngineAcc()
        {
            return ConfigData.Current.Engine.GetAcc(SpeedLevel);
        }

        public float GetCurrentNitro()
        {
            return ConfigData.Current.Nitro.GetPower(BoostLevel);
        }

        public int GetNextEnginePrice()
        {
            // Next prices always look one level above the current one; for example, SpeedLevel 2
            // asks the engine config for level 3.
            return (int)ConfigData.Current.Engine.GetPrice(SpeedLevel + 1);
        }

        public int GetNextGearsPrice()
        {
            return (int)ConfigData.Current.Gears.GetPrice(TriesLevel + 1);
        }

        public int GetNextNtroPrice()
        {
            return (int)ConfigData.Current.Nitro.GetPrice(BoostLevel + 1);
        }

        public bool UpgradeEngine(bool skipWithdraw = false)
        {
            var newIdx = SpeedLevel + 1;
            var itemPrice = ConfigData.Current.Engine.GetPrice(newIdx);
            if (GameData.Instance.Coins >= itemPrice)
            {
                if (GameData.Instance.DeductCoins((int) itemPrice))
                {
                    SpeedLevel = SpeedLevel + 1;
                    GameData.Instance.Save();
                    Analytic.UserUpgrade("Engine", SpeedLevel);
                    return true;
                }
            }

            return false;
        }

        public bool UpgradeGears(bool skipWithdraw = false)
        {
            // Gears stop at the configured MaxGears before any price is read; engine and nitro
            // have no cap in this class.
            if (TriesLevel >= ConfigData.Current.Gears.MaxGears)
            {
                return false;
            }
            var newIdx = TriesLevel + 1;
            var itemPrice = ConfigData.Current.Gears.GetPrice(newIdx);
            if (GameData.Instance.Coins >= itemPrice)
            {
                if (GameData.Instance.DeductCoins((int) itemPrice))
                {
                    TriesLevel = TriesLevel + 1;
                    GameData.Instance.Save();
                    Analytic.UserUpgrade("Gears", TriesLevel);
                    return true;
                }
            }

            return false;
        }

        public bool UpgradeNitroLevel(bool skipWithdraw = false)
        {
            var newIdx = BoostLevel + 1;
            var itemPrice = ConfigData.Current.Nitro.GetPrice(newIdx);
            if (GameData.Instance.Coins >= itemPrice)
            {
                if (GameData.Instance.DeductCoins((int) itemPrice))
                {
                    BoostLevel = BoostLevel + 1;
                    GameData.Instance.Save();
                    Analytic.UserUpgrade("Nitro", BoostLevel);
                    return true;
                }
            }

            return false;
        }

        
    }

    private static GameData _instance;

    /// <summary>
    /// Created on first access from PlayerPrefs or from fresh defaults; Reset replaces it, so code
    /// that cached the old reference keeps the old object.
    /// </summary>
    public static GameData Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = LoadOrCreate();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Only starts an empty Worlds list; a usable state comes from Init or from deserialization.
    /// </summary>
    protected GameData()
    {
        Worlds = new List<WorldData>();
    }

    [JsonIgnore]
    public int CurrentSegmentId
    {
        get
        {
            // The getter returns 0 for an empty Worlds list; otherwise, like the setter, it reads
            // through CurrentWorld.
            if (Worlds.Count == 0)
            {
                return 0;
            }
            return CurrentWorld.CurrentSegmentId;
        }
        set
        {
            CurrentWorld.CurrentSegmentId = value;
        }
    }

    /// <summary>
    /// Seeds world 1 and the default settings. Reset, a first start and an explicitly null
    /// deserialization call this.
    /// </summary>
    private void Init()
    {
        // Adds to the existing list, so it is called only on a freshly constructed object whose
        // Worlds is still empty.
        Worlds.Add(new WorldData());
        CurrentWorldId = 1;
        AvailableCarSkins = new HashSet<int>() { 1 };

        Coins = 0;
        SoundEnabled = true;
        VibroEnabled = true;
        LastDailyActivity = DateTime.Now;
        isDailyUpdateNeeded = true;

        tutorialIsNeeded = true;
        tooEarlyLabelIsNeeded = true;
        canBeUpgradedIsNeeded = true;
        OfflineLevel = 1;
        // The daily reward starts from UTC time, while the activity timestamps above use local
        // time.
        dailyReward = new DailyReward(DateTime.UtcNow);
        launchCount = 0;
    }

    /// <summary>
    /// Сброс к базовому состоянию игрока
    /// </summary>
    public void Reset()
    {
        // Builds a new object instead of clearing this one, so the instance Reset is called on is
        // left unchanged.
        _instance = new GameData();
        _instance.Init();
        _instance.Save();
    }

    public void Save()
    {
        // Serializes every public field and property not marked JsonIgnore, including the nested
        // worlds and their cars.
        string result = JsonConvert.SerializeObject(this);
        PlayerPrefs.SetString(blockName, result);
    }

    static void ProcessData(GameData data)
    {
    }


    private static GameData LoadOrCreate()
    {
        // PlayerPrefs returns the null default when the key is missing, so a missing save skips
        // straight to the fresh defaults below.
        string saveStirng = PlayerPrefs.GetString(blockName, null);
        if (saveStirng != null)
        {
            try
            {
                GameData data = JsonConvert.DeserializeObject<GameData>(saveStirng);
                                
                if (data == null)
                {
                    data = new GameData();
                    data.Init();
                    data.Save();
                }

                ProcessData(data);
                
                return data;
            }
            catch (Exception err)
            {
                // The exception is logged and control falls through to the fresh defaults, which
                // overwrite the unreadable save.
                Debug.LogException(err);
            }
        }
        // A first start, or a corrupt save, gets the same fresh defaults as Reset.
        var result = new GameData();
        result.Init();
        result.Save();
        return result;
    }



    /// <summary>
    /// Добавляем монеты к текущему балансу игрока, при условии, что передано положительное число
    /// </summary>
    /// <param name="amountToAdd">Размер добавки</param>
    public void AddCoins(int amountToAdd)
    {
        // Zero and negative amounts are ignored without saving.
        if (amountToAdd <= 0)
        {
            return;
        }

        this.Coins += amountToAdd;
        this.Save();
    }

    /// <summary>
    /// Обновляет информацию о максмальном дейли-вознаграждении
    /// </summary>
    /// <param name="reward"></param>
    public void UpdateMaxReward(int reward)
    {
        // Only raises the value and does not save; the new value is written by the next Save from
        // any other change.
        if (reward > LastMaxReward)
        {
            LastMaxReward = reward;
        }
    }

    /// <summary>
    /// Вычитается сумма из текущего баланса игрока
    /// </summary>
    /// <param name="amountToDeduct">Сумма к вычету</param>
    /// <returns>Возвращает true, если вычитанние произшло успешно</returns>
    public bool DeductCoins(int amountToDeduct)
    {
        // An amount equal to the balance succeeds: 50 coins minus 50 leaves 0 and returns true,
        // while 51 returns false and changes nothing.
        if (amountToDeduct > Coins)
        {
            return false;
        }
        this.Coins -= amountToDeduct;
        this.Save();
        return true;
    }

    /// <summary>
    /// Меняет (если есть доступ) текущую скину.
    /// </summary>
    /// <param name="newSkinId">Скина, с которой стоит работать</param>
    public void SetSkinId(int newSkinId)
    {
        // Locked ids are ignored without any signal to the caller.
        if (!AvailableCarSkins.Contains(newSkinId))
            return;
        CarSkinId = newSkinId;
        Save();
    }

    public void UnockSkinId(int newSkinId)
    {
        // Selects the skin even when it is already owned, but saves only when the id is new to the
        // set.
        CarSkinId = newSkinId;
        if (!AvailableCarSkins.Contains(newSkinId))
        {
            AvailableCarSkins.Add(newSkinId);
            Save();
        }
    }

    /// <summary>
    /// Возвращает флаг, открыт ли конкретный мир
    /// </summary>
    /// <param name="worldId">id мира</param>
    /// <returns></returns>
    public bool IsWorldUnlocked(int worldId)
    {
        // A world counts as unlocked exactly when Worlds has an entry with that id.
        return Worlds.Find(p => p.id == worldId) != null;
    }
    /// <summary>
    /// Возвращает данные открытого мира
    /// </summary>
    /// <param name="worldId"></param>
    /// <returns></returns>
    public WorldData GetUnlockedWorld(int worldId)
    {
        return Worlds.Find(p => p.id == worldId);
    }
   

    /// <summary>
    /// Возвращает флаг, доступен ли следующий мир
    /// </summary>
    /// <returns></returns>
    public bool IsNextWorldAvailable()
    {
        var configList = ConfigData.Current.WorldsConfig.WorldConfigList;//список конфигов мира
        // With no current world there is no distance to unlock by.
        if (CurrentWorld == null)
        {
            return false;
        }
        // CurrentWorld must have a config entry, or the final comparison dereferences null.
        var currentConfig = ConfigData.Current.WorldsConfig.WorldConfigList.Find(a => a.WorldId == CurrentWorld.id);
        // The result is true only when config defines world CurrentWorldId + 1, Worlds has no
        // entry for it yet, and the current world's best distance has reached its unlock distance;
        // for example, MaxDistance 1200 against UnlockDistance 1000 gives true.
        var nextConfig = configList.Find(w => w.WorldId == (CurrentWorldId + 1));

        if (nextConfig == null)
        {
            return false;
        }

        var nextWorld = Worlds.Find(p => p.id == (CurrentWorldId + 1));
        if (nextWorld != null)
        {
            return false;
        }

        return CurrentWorld.MaxDistance >= currentConfig.UnlockDistance;
    }

    public int GetLastUnlockedWorldId()
    {
        // Returns the highest unlocked id, or 0 when Worlds is empty.
        int wid = 0;
        Worlds.ForEach(delegate(WorldData w)
        {
            if (w.id > wid)
                wid = w.id;
        });
        return wid;
    }

    /// <summary>
    /// Записывает дистанцию для текущего мира
    /// </summary>
    /// <param name="newDistance"></param>
    /// <returns></returns>
    public bool SetDistance(int newDistance, bool force = false)
    {
        bool isNewRecord = false;
       
        try
        {
            // Records the run on the current world, which also saves; if there is no current world
            // the call throws, and the ids are logged here for diagnosis.
            CurrentWorld.SetDistance(newDistance);
        }
        catch (Exception)
        {
            Debug.LogWarning(string.Format("CurrentWorldID: {0} Worlds.Count: {1}", CurrentWorldId, Worlds.Count));
        }
        

        // force adds the next world without the distance check; isNewRecord becomes true only when
        // a world is actually added, not for a new distance record.
        if (IsNextWorldAvailable() || force)
        {
            var nextWorld = Worlds.Find(p => p.id == (CurrentWorldId + 1));
            if (nextWorld == null)
            {
                var nextWolrld = new WorldData();
                nextWolrld.id = CurrentWorldId + 1;
                Worlds.Add(nextWolrld);
                isNewRecord = true;
                newWorldUnlocked = true;
            }
        }

        Save();

        return isNewRecord;
    }

    public bool SetCurrentWorld(int newWorldId)
    {
        Debug.Log("SetCurrentWorld from " + CurrentWorldId + " to " + newWorldId);
        if (Worlds.Find(p => p.id == newWorldId) != null)
        {
            // Switches only to worlds already unlocked and does not save; the id is written by the
            // next Save.
            CurrentWorldId = newWorldId;
            return true;
        }
        return false;
    }

    public void SetSound(bool enable)
    {
        SoundEnabled = enable;
        this.Save();
    }

    public void SetVibro(bool enable)
    {
        VibroEnabled = enable;
        this.Save();
    }

    /// <summary>
    /// Обновляет время последней активности
    /// </summary>
    public void UpdateLastActivityTime()
    {
        // Writes only once per arming: it stamps the time, clears the flag and saves, and later
        // calls do nothing until IsDailyUpdateNeeded(true) sets the flag again.
        if (isDailyUpdateNeeded)
        {
            // сохраняем только если был активен с последнего захода
            LastDailyActivity = DateTime.Now;
            isDailyUpdateNeeded = false;
            Save();
        }
    }

    /// <summary>
    /// Флаг, сигнализирующий о необходимости пересчёта LastDailyActivity
    /// </summary>
    /// <param name="isNeeded"></param>
    public void IsDailyUpdateNeeded(bool isNeeded)
    {
        isDailyUpdateNeeded = isNeeded;
        Save();
    }

    public void UpdateTutorialIsNeeded(bool needed)
    {
        tutorialIsNeeded = needed;
        Save();
    }

    public void IsTooEarlyNeeded(bool isNeeded)
    {
        tooEarlyLabelIsNeeded = isNeeded;
        Save();
    }

    public void SetCanBeUpgraded(bool isNeeded)
    {
        canBeUpgradedIsNeeded = isNeeded;
        Save();
    }
}
