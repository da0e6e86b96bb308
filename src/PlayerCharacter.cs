/*
 * Runs one racer's state machine and movement. SetState applies each state's effects to the engine
 * and tap model and publishes the change. Update advances the tap model and engine each frame and
 * moves the transform forward along z by the current speed. A Running racer ends in one of two
 * ways: using all its tries enters Finishing until speed decays to near zero and then Finished,
 * while the tap model's die signal crashes it. Subjects are created in Awake, so subclasses
 * overriding Awake must call the base before anything subscribes.
 */
using System;
using Zenject;
using UnityEngine;
using UniRx;

public class PlayerCharacter : MonoBehaviour
{

    [SerializeField]
    protected PlayerCoreEngine playerCore;
    public PlayerCoreEngine PlayerCore
    {
        get { return playerCore; }
    }

    protected int _tapCount;
    public int TapCount { get { return _tapCount; } }

    protected State currentState;
    public State CurrentState { get { return currentState; } }

    protected float FinishDistance;

    protected Subject<State> subjectChangeState;
    protected Subject<int> subjectChangeTapCount;

    [Inject]
    protected IModelInput inputTapModel;
    public IModelInput TapTapModel { get { return inputTapModel; } }

    public UniRx.IObservable<State> StateChangeAsObservable()
    {
        return subjectChangeState;
    }

    public UniRx.IObservable<int> TapCountChangeAsObservable()
    {
        return subjectChangeTapCount;
    }

    public float TravelDistance
    {
        get { return transform.position.z; }
    }
    public virtual void Run()
    {
        SetState(State.Running);
    }

    public virtual void SetState(State newState)
    {
        // Repeated states are ignored, so each state's side effects run only once per transition.
        if (currentState == newState)
        {
            return;
        }
        switch (newState)
        {
            case State.Idle:
                PlayerCore.Stop();
                break;
            case State.Running:
                // Entering Running resets the tap count and restarts the engine from its config
                // before the tap model begins.
                _tapCount = 0;
                playerCore.Start(1);
                inputTapModel.Begin(this);
                break;
            case State.Crashing:
            case State.Crashed:
                playerCore.Stop();
                break;
            case State.Finishing:
                // With no taps left the speed may decay to zero, so Update can mark the race Finished.
                playerCore.MinSpeed = 0;
                break;
            case State.Finished:
                playerCore.Stop();
                TapTapModel.Stop();
                SFX.GameOver();
                break;
        }
        // Subscribers are notified before currentState is updated, so reading CurrentState inside
        // a handler still returns the previous state.
        subjectChangeState.OnNext(newState);
        currentState = newState;
    }

    protected virtual void Awake()
    {
        subjectChangeState = new Subject<State>();
        subjectChangeTapCount = new Subject<int>();
    }

    protected virtual void Start()
    {
        inputTapModel.OnDieSignalAsObservable().Subscribe(OnTimerFinished);
    }

    void OnTimerFinished(UniRx.Unit a)
    {
        // The die signal crashes only a racer that is still Running; during or after Finishing it
        // is ignored.
        if (CurrentState == State.Running)
        {
            Die();
        }
    }

    protected virtual void Update()
    {
        if (currentState == State.Running || currentState == State.Finishing)
        {
            UpdatePlayer(Time.deltaTime);

            if (currentState == State.Finishing)
            {
                if (playerCore.CurrentSpeed < 0.0001f)
                {
                    SetState(State.Finished);
                }
            }
        }
    }

    private void UpdatePlayer(float deltaTime)
    {
        inputTapModel.Update(deltaTime);
        playerCore.DoUpdate(deltaTime);
        var position = transform.position;
        position.z += playerCore.CurrentSpeed * deltaTime;
        transform.position = position;
    }

    public void Reset()
    {
        SetState(State.Idle);
    }

    public virtual void PlayerTap()
    {
        TapWithAmount(TapTapModel.CurrentStatus);
    }

    protected virtual void TapWithAmount(ModelInputStatus status, bool sfx = true)
    {
        if (currentState != State.Running)
        {
            return;
        }
        playerCore.Tap(status);
        if (sfx)
        {
            SFX.Run(status);
        }
        _tapCount++;
        // Reaching the configured tries clamps the count, stops the tap model and enters
        // Finishing; otherwise the tap model restarts for the next try.
        if (_tapCount >= playerCore.CurrentConfig.TapTries)
        {
            _tapCount = playerCore.CurrentConfig.TapTries;
            TapTapModel.Stop();
            SetState(State.Finishing);
        }
        else
        {
            TapTapModel.Start();
        }
        subjectChangeTapCount.OnNext(_tapCount);
    }

    public void SetToStartPosition(float laneX)
    {
        var position = Vector3.zero;
		position.y = 0.15f;
        position.x = laneX;
        transform.position = position;
        SetState(State.Idle);
    }

    public void Die()
    {
        // Crashing lasts two seconds before Crashed, and the timer sets Crashed even if another
        // state was set in between.
        SetState(State.Crashing);
        Observable.Timer(TimeSpan.FromMilliseconds(2000)).Subscribe(a =>
        {
            SetState(State.Crashed);
        });
    }

    public enum State
    {
        Undefined,
        Idle,
        Running,
        Finishing,
        Crashing,
        Crashed,
        Finished
    }
}
