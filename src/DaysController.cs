/*
 * Drives the row of day cells. SetCurrentDayToCollect marks cells before dayNumber as collected,
 * that cell as current and later ones as still to collect; Collect forwards to the cell at
 * currDay.
 */
using System;
using UnityEngine;

public class DaysController : MonoBehaviour
{
    [SerializeField] private DayItemUI[] days = null;
    [SerializeField] private DayTypeSettings daySettings = null;

    public void SetCurrentDayToCollect(int dayNumber)
    {
        EDayType type = EDayType.Collected;

        for (int i = 0; i < days.Length; i++)
        {
            if (i == dayNumber) type = EDayType.Current;
            else
                if (i > dayNumber) type = EDayType.ToCollect;

            days[i].SetupDay(type, daySettings, i);
        }
    }

    public void Collect(int currDay, Action onCollectAnimationFinished)
    {
        days[currDay].Collect(onCollectAnimationFinished);
    }
}
