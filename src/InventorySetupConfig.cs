/*
 * Adapts the inventory library to this game. Purchases are paid from GameData coins, and each
 * item's StorageData is stored as JSON in PlayerPrefs under save_pref plus its key.
 * RegisterInventory defines the four upgrade items. The same object serves as storage proxy,
 * purchase proxy and service provider, and after registration it reports each upgrade to Analytic.
 */
using System;
using lornelin.inventory.core;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Класс, заточенный под хранение базовых данных о типах товаров (в GameData), параметрах их пополнеия 
/// </summary>
public class InventorySetupConfig : IStorageProxy, IPurchaseProxy, IServicesProvider
{
    /// <summary>
    /// Prefix of every item's PlayerPrefs key; changing it makes previously saved item data
    /// unreachable.
    /// </summary>
    public string save_pref = "upg_v0_";

    public InventorySetupConfig()
    {
        Debug.LogWarning("Called InventorySetupConfig...");
    }

    public bool DeductAmount(int amount)
    {
        return GameData.Instance.DeductCoins(amount);
    }


    public IPurchaseProxy GetPurcaseProxy()
    {
        return this;
    }

    public IStorageProxy GetStorageProxy()
    {
        return this;
    }

    public bool IsHaveAmount(int amount)
    {
        return GameData.Instance.Coins >= amount;
    }


    public bool Load(string key, InventoryItem.StorageData item)
    {
        string val = PlayerPrefs.GetString(save_pref + key, null);
        try
        {
            // A missing or empty entry leaves the item untouched and still returns true; only a
            // parse failure returns false.
            if (val != null  && val != string.Empty)
            {
                JsonConvert.PopulateObject(val, item);
            }
            return true;
        }
        catch (Exception error)
        {
            Debug.LogException(error);
        }

        return false;
    }

    public void Save(string key, InventoryItem.StorageData item)
    {
        string val = JsonConvert.SerializeObject(item);
        Debug.Log("Storage:Save:[" + key + "]: " + val);
        PlayerPrefs.SetString(save_pref + key, val);
        // Flushes PlayerPrefs to disk on every item save.
        PlayerPrefs.Save();



    }

    public void RegisterInventory(InventoryManager manager)
    {
        Debug.LogWarning("InveotorySetupConfig:: Was requested register inventory...");

        var firstFormula = new GenericLinearFomula();

        var nitroLimit = new InventoryItemInfo(InventoryTypes.Boost);
        nitroLimit.Setup(0, 100, 10, firstFormula);
        manager.RegisterInventory(nitroLimit);

        var zarabotokLimit = new InventoryItemInfo(InventoryTypes.Offline);
        zarabotokLimit.Setup(0, 100, 1, firstFormula);
        manager.RegisterInventory(zarabotokLimit);

        var speedLimit = new InventoryItemInfo(InventoryTypes.Speed);
        speedLimit.Setup(0, 100, 30, firstFormula);
        manager.RegisterInventory(speedLimit);

        var accLimit = new InventoryItemInfo(InventoryTypes.Tries);
        // Tries uses its own formula, while the other three items share one linear formula object.
        accLimit.Setup(12, 200, 3, new SimpleTriesFormula());
        manager.RegisterInventory(accLimit);

        manager.OnItemUpgraded += Manager_OnItemUpgraded;
    }

    private void Manager_OnItemUpgraded(InventoryManager manager, Enum type, bool status)
    {

        // Reports the item's progress level whatever the status flag says.
        Analytic.UserUpgrade(type.ToString(), manager.GetByKey(type).GetCurrentProgressLevel());
    }

    public class SimpleTriesFormula : IFormula
    {
        public int CalculatePrice(int baseValue, int iteration)
        {
            // The price is baseValue times (iteration + 1): a base of 200 at iteration 2 costs
            // 600.
            return baseValue * iteration + baseValue;
        }

        public float CalculateValue(float baseValue, int iteration)
        {
            // The value adds the iteration to the base: 12 plus 3 gives 15.
            return iteration + baseValue;
        }
    }
}
