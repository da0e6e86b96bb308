/*
 * Drives a computer-controlled racer that taps on its own. Run restarts a coroutine that watches
 * the shared tap model and fires a tap whenever the model's status matches a randomly chosen
 * target zone past its midpoint. Moving to Finished, Crashed or Idle stops the coroutine, and Idle
 * also halts the engine.
 */
using System;
using UnityEngine;
using Zenject;
using UniRx;
using System.Collections;

public class CompetitorCharacter : PlayerCharacter
{
    [Inject]
    private GameSettings settings;

    private Coroutine tapWorkerCo;

    [SerializeField]
    private float minimumTimingTap = 0.8f;

    /// <summary>
    /// Any running worker is stopped before a new one starts, so repeated Run calls never leave two
    /// coroutines tapping.
    /// </summary>
    public override void Run()
    {
        base.Run();
        if (tapWorkerCo != null)
        {
            StopCoroutine(tapWorkerCo);
            tapWorkerCo = null;
        }
        tapWorkerCo = StartCoroutine(TapTapWorker());
    }

    IEnumerator TapTapWorker()
    {
        int taps = playerCore.CurrentConfig.TapTries;

        // Each tap targets Perfect or Good with even odds.
        ModelInputState nextState = UnityEngine.Random.Range(0f, 100f) >= 50 ? ModelInputState.Perfect : ModelInputState.Good;
        while (taps > 0)
        {
            if (TapTapModel.CurrentStatus.State != nextState)
            {
                yield return null;
                continue;
            }
            if (TapTapModel.CurrentStatus.NormValue < 0.5f)
            {
                yield return null;
                continue;
            }
            taps--;
            nextState = UnityEngine.Random.Range(0f, 100f) >= 50 ? ModelInputState.Perfect : ModelInputState.Good;
            Debug.Log($"PC TAP! [{taps}:{Time.time}] {TapTapModel.CurrentStatus}");
            // Passing false skips the tap sound; on the final try the base class moves the
            // character to Finishing.
            TapWithAmount(TapTapModel.CurrentStatus, false);
            // Holding here until the status returns to Normal keeps one zone window from producing
            // several taps.
            while (TapTapModel.CurrentStatus.State != ModelInputState.Normal)
            {
                yield return null;
            }
        }
        tapWorkerCo = null;
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void SetState(State newState)
    {
        base.SetState(newState);
        // Switches on currentState, the value after the base call, so it still runs when the base
        // call ignored a repeated state.
        switch (currentState)
        {
            case State.Finished:
            case State.Crashed:
                KillTapTapWorker();
                break;
            case State.Idle:
                playerCore.Stop();
                KillTapTapWorker();
                break;
        }
    }

    private void KillTapTapWorker()
    {
        if (tapWorkerCo != null)
        {
            StopCoroutine(tapWorkerCo);
            tapWorkerCo = null;
        }
    }
}
