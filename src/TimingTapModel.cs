/*
 * A countdown input model that advances with Unity frame time up to TotalTime, taken from the
 * injected settings, and exposes progress from 0 to 1. When time runs out it raises
 * OnFinishedTimer and then emits the die signal. Begin just calls Start. The Update(float)
 * argument is ignored because progress is driven by an EveryUpdate subscription.
 */
using System;
using UnityEngine;
using UniRx;
using Zenject;


public class TimingTapModel : IModelInput
{
   
    private float currentTime;
    public float TotalTime = 3f;

    IDisposable timer;

    Subject<Unit> FinishedSubject;

    [Inject]
    GameSettings settings;

    public TimingTapModel()
    {
        FinishedSubject = new Subject<Unit>();
    }

    public event Action OnFinishedTimer;

    public float CurrentAmount
    {
        get
        {
            return currentTime / TotalTime;
        }
    }

    public ModelInputStatus CurrentStatus
    {
        get
        {
            return new ModelInputStatus
            {
                State = ModelInputState.Normal,
                NormValue = CurrentAmount
            };
        }
    }

    public void Begin(PlayerCharacter owner)
    {
        Start();
    }

    public void Start()
    {
        // Needs settings to have been injected before Start runs.
        TotalTime = settings.TimeToTap;

        // Restarting disposes the old timer so that only one subscription advances time.
        if (timer != null)
        {
            timer.Dispose();
            timer = null;
        }

        currentTime = 0;

        timer = Observable.EveryUpdate().Subscribe(
            (a) => OnUpdate());
        
    }

    /// <summary>
    /// Stopping keeps currentTime, so CurrentAmount stays frozen at its last value.
    /// </summary>
    public void Stop()
    {
        if (timer != null)
        {
            timer.Dispose();
        }
    }

    private void OnUpdate()
    {
        currentTime += Time.deltaTime;

        if (currentTime >= TotalTime)
        {
            // Clamped so that CurrentAmount ends at exactly 1, even when the last frame
            // overshoots.
            currentTime = TotalTime;
            timer.Dispose();
            timer = null;

            if (OnFinishedTimer != null)
            {
                OnFinishedTimer();
            }

            FinishedSubject.OnNext(Unit.Default);
        }
    }

    public UniRx.IObservable<Unit> OnDieSignalAsObservable()
    {
        return FinishedSubject;
    }

    public void Update(float deltaTime){}


    public float GetEstimatedDistance()
    {
        return 0f;
    }
}
