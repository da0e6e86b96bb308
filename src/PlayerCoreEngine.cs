/*
 * Models a racer's speed. After Start or a tap, speed eases from the maximum down to the minimum
 * over the tap interval, Good and Perfect taps add a temporary boost, and a sine wobble is layered
 * on top. Speeds and boost sizes derive from the config's levels, and each tap publishes a level
 * of 0, 1 or 2 for effects to react to.
 */
using System;
using UnityEngine;
using UniRx;

[Serializable]
public class PlayerCoreEngine
{
    public enum Phase
    {
        Accelerate,
        Decelerate,
        Idle
    }


    public PlayerCoreEngineConfig CurrentConfig;

    public float CurrentSpeed;

    public float MinSpeed = 3f;
    public float MaxSpeed = 30f;
    public float DecTime = 4f;
    public float AccSwitchThreshold = 0.01f;

    private float decTimer;
    public float CurrentTimer { get { return decTimer; } }

    private float boostTimer;
    private float boostSpeed;
    private float phaseMult;

    private Subject<int> TapLevelPub;

    private int direction;

    public PlayerCoreEngine()
    {
        TapLevelPub = new Subject<int>();
    }

    public UniRx.IObservable<int> TapLevelAsObservable()
    {
        return TapLevelPub;
    }

    public float CurrentSpeedNorm { get { return CurrentSpeed / MaxSpeed; } }

    public void Start(float normPower)
    {
        // With SpeedLevel 1 this gives a maximum of 40 * 1.02 = 40.8 and a minimum of 20.4. The
        // random phase multiplier gives each run its own wobble rhythm.
        MaxSpeed = CurrentConfig.GetMaxSpeed();
        MinSpeed = CurrentConfig.GetMinSpeed();
        CurrentSpeed = MaxSpeed;
        direction = 1;
        DecTime = CurrentConfig.TimeToTap;
        decTimer = DecTime;
        phaseMult = UnityEngine.Random.Range(0.9f, 2f);
    }

    public void Stop()
    {
        direction = 0;
        CurrentSpeed = 0;
    }

    public void DoUpdate(float deltaTime)
    {
        if (direction == 0)
        {
            CurrentSpeed = 0;
            return;
        }

        // The lerp factor falls from 1 to 0 as decTimer runs out, so speed drops linearly from
        // MaxSpeed to MinSpeed over DecTime seconds.
        CurrentSpeed = Mathf.Lerp(MinSpeed, MaxSpeed, decTimer / DecTime);
        decTimer -= deltaTime;


        if (decTimer < 0)
        {
            decTimer = 0.0f;
        }

        if (CurrentSpeed < 0)
        {
            CurrentSpeed = 0;
        }
        if (CurrentSpeed < MinSpeed)
        {
            CurrentSpeed = MinSpeed;
        }
        if (CurrentSpeed > MaxSpeed)
        {
            CurrentSpeed = MaxSpeed;
        }

        // The boost ramps up from 0 to boostSpeed as boostTimer counts down, then stops once the
        // timer goes negative. Clamping happens before the boost and the ±5 wobble, so the final
        // speed can leave the Min..Max range.
        if (boostTimer >= 0)
        {
            float boostSpeedValue = Mathf.Lerp(boostSpeed, 0, boostTimer / CurrentConfig.GoodAndPerfectTimer);
            CurrentSpeed += boostSpeedValue;
            boostTimer -= Time.deltaTime;
        }
        CurrentSpeed += Mathf.Sin(Time.time * phaseMult * 90 * Mathf.Deg2Rad) * 5;
    }

    public float SimulateDistance()
    {
        // Estimates distance for a run at average speed across TapTries - 1 intervals, plus a full
        // Perfect boost per interval. With SpeedLevel and BoostLevel 1, 3 tries and 3 s per tap,
        // this is 30.6 * 6 + 1 * 20.4 * 2 = 224.4.
        float medianSpeed = (CurrentConfig.GetMaxSpeed() + CurrentConfig.GetMinSpeed()) * 0.5f;
        float constTapsTime = CurrentConfig.TimeToTap * (CurrentConfig.TapTries - 1);
        return medianSpeed * constTapsTime + (CurrentConfig.GoodAndPerfectTimer * CurrentConfig.GetSpeedForPerfectZone()) * 
            (CurrentConfig.TapTries - 1);
    }

    public void Tap(ModelInputStatus inputState)
    {
        direction = 1;
        decTimer = DecTime;
        switch (inputState.State)
        {
            case ModelInputState.Normal:
                TapLevelPub.OnNext(0);
                break;
            case ModelInputState.Good:
                // A Good tap at NormValue 0.5 with BoostLevel 1 gives a boost of Lerp(2.55, 10.2,
                // 0.5) = 6.375.
                boostSpeed = Mathf.Lerp(CurrentConfig.GetSpeedForGoodZone() * 0.25f, CurrentConfig.GetSpeedForGoodZone(),inputState.NormValue);
                boostTimer = CurrentConfig.GoodAndPerfectTimer;
                TapLevelPub.OnNext(1);
                break;
            case ModelInputState.Perfect:
                boostSpeed = Mathf.Lerp(CurrentConfig.GetSpeedForPerfectZone() * 0.25f, CurrentConfig.GetSpeedForPerfectZone(), inputState.NormValue);
                boostTimer = CurrentConfig.GoodAndPerfectTimer;
                TapLevelPub.OnNext(2);
                break;
        }
    }
}

[Serializable]
public class PlayerCoreEngineConfig
{
    public int SpeedLevel = 0;
    public int BoostLevel = 0;
    public int TapTries = 3;
    public float TimeToTap = 3f;
    public float GoodTapTiming = 0.5f;
    public float PerfectTapTiming = 0.25f;
    public float GoodAndPerfectTimer = 1f;

    public int GetTapsAmount()
    {
        return TapTries;
    }

    public float GetMaxSpeed()
    {
        return 40 * (SpeedLevel * 0.02f + 1);
    }
    public float GetMinSpeed()
    {
        return 20 * (SpeedLevel * 0.02f + 1);
    }
    public float GetSpeedForGoodZone()
    {
        return 10 * (BoostLevel * 0.02f + 1);
    }
    public float GetSpeedForPerfectZone()
    {
        return 20 * (BoostLevel * 0.02f + 1);
    }

    public int CoinsByDistance(float distance)
    {
        // A distance of 50.5 gives ceil(58.55) = 59.
        return Mathf.CeilToInt(distance * 1.1f + 3);

    }

    public void ApplyFrom(SkillsConfig config)
    {
        TapTries = config.TapTries;
        SpeedLevel = config.SpeedLevel;
        BoostLevel = config.BoostLevel;

        // Levels are raised to at least 1, while TapTries is copied as given.
        if (SpeedLevel <= 0)
        {
            SpeedLevel = 1;
        }

        if (BoostLevel <= 0)
        {
            BoostLevel = 1;
        }
    }
}
