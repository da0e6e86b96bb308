/*
 * Shows and hides UI pieces as the injected GamePlayManager changes state. Two paths feed it: a
 * per-frame poll of CurrentState switches the tap UI, while the entering and leaving events handle
 * the main menu, the game-over popup and the finish line's position. Awake needs the manager to
 * have been injected already.
 */
using UnityEngine;
using UniRx;
using Zenject;
using TMPro;

public class GameUIManager : MonoBehaviour
{
    [SerializeField]
    GameObject TapTapUI;
    [SerializeField]
    GameObject mainMenuView;
    [SerializeField]
    GameOverUI gameOverPopup;

    [SerializeField]
    Transform finishLine;

    [Inject]
    GamePlayManager manager;

    void Awake()
    {
        // Polls CurrentState every frame and calls OnGamePlayChangeState when it differs from the
        // last value seen.
        manager.ObserveEveryValueChanged(a => a.CurrentState).Subscribe(OnGamePlayChangeState);
        manager.OnEnteringState += Manager_OnEnteringState;
        manager.OnLeavingState += Manager_OnLeavingState;

        if (TapTapUI) TapTapUI.SetActive(false);

        gameOverPopup.gameObject.SetActive(false);
    }

    /// <summary>
    /// Removes the event handlers so the manager stops calling into this component once it is
    /// destroyed.
    /// </summary>
    void OnDestroy()
    {
        manager.OnEnteringState -= Manager_OnEnteringState;
        manager.OnLeavingState -= Manager_OnLeavingState;
    }

    /// <summary>
    /// Moves the finish line to the manager's FinishLine along z only, keeping its x and y.
    /// </summary>
    void SetFinish()
    {
        Vector3 pos = finishLine.position;
        pos.z = manager.FinishLine;
        finishLine.position = pos;
    }

    private void Manager_OnEnteringState(GamePlayManager.State obj)
    {
        switch (obj)
        {
            case GamePlayManager.State.Play:
                SetFinish();
                break;
            case GamePlayManager.State.Menu:
                mainMenuView.SetActive(true);
                SetFinish();
                break;
            case GamePlayManager.State.Finish:
                {
                    // The popup gets its result data before it is activated and shown.
                    gameOverPopup.SetFinishState(manager.FinishedState, manager.EarnedCoins);
                    gameOverPopup.gameObject.SetActive(true);
                    gameOverPopup.Show();
                    break;
                }
        }
    }

    private void Manager_OnLeavingState(GamePlayManager.State obj)
    {
        switch (obj)
        {
            case GamePlayManager.State.Menu:
                mainMenuView.SetActive(false);
                break;
            case GamePlayManager.State.Finish:
                {
                    gameOverPopup.gameObject.SetActive(false);
                    break;
                }
        }
    }


    void OnGamePlayChangeState(GamePlayManager.State newState)
    {
        switch (newState)
        {
            case GamePlayManager.State.Ready:
            case GamePlayManager.State.Play:
                if (TapTapUI) TapTapUI.SetActive(true);
                break;
            // Only Ready, Play and Finish change the tap UI. Other states leave it as it is.
            case GamePlayManager.State.Finish:
                if (TapTapUI) TapTapUI.SetActive(false);
                break;
        }
    }

}
