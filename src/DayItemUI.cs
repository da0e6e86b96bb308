/*
 * Shows one day cell of the daily reward strip. SetupDay keeps the settings asset, labels the cell
 * with "x" and the day's coefficient, and picks the sprite for its state. Collect swaps to the
 * collected sprite and invokes the given callback straight away, so the caller's continuation runs
 * inside the same call.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DayItemUI : MonoBehaviour
{
    [SerializeField] private Image dayBackground = null;
    [SerializeField] private Text dayMultiplierText = null;

    private Action onCollectAnimationFinishedCallback = null;
    private DayTypeSettings dayTypeSettings = null;

    public void SetupDay(EDayType dayType, DayTypeSettings dayTypeSettings, int dayNumber)
    {
        this.dayTypeSettings = dayTypeSettings;

        DayType daySettings = dayTypeSettings.GetDaySettings(dayType);
        // dayNumber indexes the coefficient table directly, so it must lie within that table's
        // bounds.
        dayMultiplierText.text = "x" + Constants.DailyRewardConstants.DAILY_REWARD_COEFS[dayNumber].ToString();
        dayBackground.sprite = daySettings.dayCoinSprite;
    }
    public void Collect(Action onCollectAnimationFinished)
    {
        SetCollected(dayTypeSettings.GetDaySettings(EDayType.Collected));

        if (onCollectAnimationFinished != null) onCollectAnimationFinished();
    }

    public void OnCheckmarkAppeared()
    {
        if (onCollectAnimationFinishedCallback != null) onCollectAnimationFinishedCallback();
    }
    private void SetCollected(DayType daySettings)
    {
        dayBackground.sprite = daySettings.dayCoinSprite;
    }
    private void SetCurrentCollect(DayType daySettings)
    {
        dayBackground.sprite = daySettings.dayCoinSprite;
    }
    private void SetNextToCollect(DayType daySettings)
    {
        dayBackground.sprite = daySettings.dayCoinSprite;
    }
}
