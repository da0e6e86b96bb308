/*
 * Keeps the competitor's engine config in step with the current world and segment. Each change in
 * GameData re-reads that segment's enemy level from ConfigData and rebuilds the tries and the
 * speed and boost levels from it. Start applies the current level once, and the config object is
 * taken from the sibling PlayerCharacter in Awake before the subscriptions are made.
 */
using System;
using UnityEngine;
using UniRx;
using Zenject;
using lornelin.inventory.core;

public class CompetitorConfigManager : MonoBehaviour
{
    private PlayerCoreEngineConfig config;

    private int CompetitorLevel = 1;
    private int worldId = 1;
    private int segmentId = 1;

    void Awake()
    {
        config = GetComponent<PlayerCharacter>().PlayerCore.CurrentConfig;

        GameData.Instance
            .ObserveEveryValueChanged(gd => gd.CurrentSegmentId)
            .Subscribe(RefreshSkillsOnSegment).AddTo(this);

        GameData.Instance
            .ObserveEveryValueChanged(gd => gd.CurrentWorldId)
            .Subscribe(RefreshSkillsOnWorld).AddTo(this);
    }

    void Start()
    {
        ApplySkills();
    }

    private void RefreshSkillsOnWorld(int worldId)
    {
        this.worldId = worldId;
        ReaplySkills();
    }

    private void RefreshSkillsOnSegment(int segmentId)
    {
        this.segmentId = segmentId;
        ReaplySkills();
    }

    private void ReaplySkills()
    {
        // worldId is 1-based and is indexed as worldId - 1; segmentId is used as a 0-based index
        // into the segment list.
        CompetitorLevel = ConfigData.Current.WorldsConfig.WorldConfigList[worldId - 1].SegmentConfigList[segmentId].EnemyLevel;
        ApplySkills();
    }

    private void ApplySkills()
    {
        SkillsConfig options = new SkillsConfig();
        // Tries grow by one roughly every nine levels: level 10 gives 3 + floor(1.2) = 4, and
        // level 25 gives 3 + 3 = 6. Speed and boost levels equal the enemy level, and ApplyFrom
        // raises values below 1 to 1.
        options.TapTries = 3 + Mathf.FloorToInt(0.12f * CompetitorLevel);
        options.SpeedLevel = Mathf.RoundToInt(CompetitorLevel * 1);
        options.BoostLevel = Mathf.RoundToInt(CompetitorLevel * 1);
        config.ApplyFrom(options);
    }
}
