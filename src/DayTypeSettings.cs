/*
 * Asset that maps each day state to its colors and coin sprite. GetDaySettings returns the first
 * entry with the matching state, or null when none matches.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Assets/Settings/DailyReward/DayTypeColorSettings", menuName = "Settings/DailyReward/DayTypeColorSettings")]
public class DayTypeSettings : ScriptableObject
{
    [SerializeField] List<DayType> days = null;

    public DayType GetDaySettings(EDayType eDayType)
    {
        return days.Find(x => x.eDayType == eDayType);
    }
}

[System.Serializable]
public class DayType
{
    public EDayType eDayType;

    public Color dayMultiplierColor;
    public Color dayBackgroundColor;
    public Color dayNumberBackgroundColor;
    public Sprite dayCoinSprite;

}
