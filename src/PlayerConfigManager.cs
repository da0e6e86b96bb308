/*
 * Builds the player's engine config from inventory. The number of tries comes from the Tries
 * item's value, and the speed and boost levels come from the Speed and Boost items' progress
 * levels. It reapplies on Start, on every inventory upgrade and whenever GameData's current world
 * changes, and it unhooks the upgrade event on destroy.
 */
using System;
using UnityEngine;
using UniRx;
using Zenject;
using lornelin.inventory.core;
using lornelin.inventory;

public class PlayerConfigManager : MonoBehaviour
{
    [Inject]
    private InventoryManager manager;

    PlayerCoreEngineConfig config;

    void Awake()
    {
        // The config object is the engine's own instance, so ApplyFrom updates it in place.
        config = GetComponent<PlayerCharacter>().PlayerCore.CurrentConfig;
        manager.OnItemUpgraded += OnUpgradeSkills;
        GameData.Instance
            .ObserveEveryValueChanged(i => i.CurrentWorldId)
            .Subscribe(a => ReapplySkills()).AddTo(this);
    }

    void OnDestroy()
    {
        manager.OnItemUpgraded -= OnUpgradeSkills;
    }

    void Start()
    {
        ApplySkills();
    }

    private void OnUpgradeSkills(InventoryManager manager, Enum type, bool status)
    {
        Debug.LogWarning("OnUpgradeSkills...");
        ApplySkills();
    }

    private void ApplySkills()
    {
        SkillsConfig options = new SkillsConfig();
        options.TapTries = manager.GetByKey(InventoryTypes.Tries).GetValueAsInt();
        options.SpeedLevel = manager.GetByKey(InventoryTypes.Speed).CurrentProgressLevel;
        options.BoostLevel = manager.GetByKey(InventoryTypes.Boost).CurrentProgressLevel;
        config.ApplyFrom(options);
    }

    public void ReapplySkills()
    {
        ApplySkills();
    }
}
