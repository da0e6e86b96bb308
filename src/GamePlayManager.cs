/*
 * Runs one race as a state machine. Menu rebuilds the level for the saved world and segment, Play
 * starts both cars, WaitForFinish follows the player's finishing run, and Finish records the
 * outcome. SetState drives every transition and announces it through OnLeavingState,
 * OnEnteringState and the observable from StateChangeAsObservable. Update polls distances and
 * player states each frame during Play and WaitForFinish to pick the FinishState, and on a win it
 * advances the saved segment and records the distance in GameData. Collaborators arrive through
 * Zenject injection, and player state changes come in through OnPlayerChangeState.
 */
using System;
using lornelin.inventory.core;
using UnityEngine;
using Zenject;
using UniRx;

/// <summary>
/// Менеджер отвечает за общий ритм прохождения игры
/// </summary>
public class GamePlayManager : MonoBehaviour {

    public enum State
    {
        Undefined,
        Menu,
        Ready,
        Play,
        WaitForFinish,
        Finish
    }

    public State CurrentState { get { return currentState; } }

    public enum FinishState
    {
        PlayerCrashed,
        PlayerUnderpower,
        PlayerWon,
        PlayerLost
    }

    public FinishState FinishedState { get { return finishedState; }  }

    public event Action<State> OnLeavingState;
    public event Action<State> OnEnteringState;

    /// <summary>
    /// This starts as Undefined, the enum default, so the first SetState(Menu) in Start is not
    /// skipped.
    /// </summary>
    State currentState;
    FinishState finishedState;
    [Inject] PlayerCharacter player;
    [Inject] CompetitorCharacter competitor;
    [Inject] CameraFollow cameraFollow;
    [Inject] WorldBuilder worldBuilder;
    [Inject] InventoryManager inventoryManager;

    [SerializeField] float PlayerLaneX;
    [SerializeField] float CompetitorLaneX = 6.56f;
    public float FinishLine = 200;

    /// <summary>
    /// A UniRx stream that mirrors OnEnteringState; it is created in Awake so it exists before
    /// Start or any subscriber uses it.
    /// </summary>
    Subject<State> stateChanger;

    /// <summary>
    /// Local copies of the saved world and segment, refreshed on entering Menu and on a win; they
    /// are used to index the config lists.
    /// </summary>
    public int CurrentSegmentId;
    public int CurrentWorldId = 1;

	void Awake ()
    {
        stateChanger = new Subject<State>();

        // Counts launches per scene load and saves straight away.
        GameData.Instance.launchCount++;
        GameData.Instance.Save();

        Application.targetFrameRate = 60;
    }

    void Start()
    {
        // Polls CurrentWorldId every frame and passes each new id to the world builder.
        GameData.Instance.ObserveEveryValueChanged(i => i.CurrentWorldId).Subscribe(worldBuilder.Set);

        SetState(State.Menu);
        player.StateChangeAsObservable().Subscribe(OnPlayerChangeState);
    }

    public UniRx.IObservable<State> StateChangeAsObservable()
    {
        return stateChanger;
    }

    /// <summary>
    /// Обработка событий смены состояния игрока
    /// </summary>
    /// <param name="newState"></param>
    void OnPlayerChangeState(PlayerCharacter.State newState)
    {
        switch (newState)
        {
            case PlayerCharacter.State.Crashing:
                // A crash only moves the camera here; Update turns the Crashed state into a
                // finish.
                cameraFollow.SetCameraMode(CameraFollow.CameraModes.FocusOnDeath);
                break;
            case PlayerCharacter.State.Finishing:
                SetState(State.WaitForFinish);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Применяет методы конифиграции
    /// </summary>
    void ApplyConfigData()
    {
        try
        {
            // Sets the Tries, Speed and Boost items to the segment's maximums and to the current
            // world's saved levels. WorldConfigList is indexed by position, so world id N must sit
            // at index N - 1. Any failure is logged and the menu still opens.
            inventoryManager.GetByKey(InventoryTypes.Tries).SetLevels(ConfigData.Current.WorldsConfig.WorldConfigList[CurrentWorldId - 1].SegmentConfigList[CurrentSegmentId].MaxGears, GameData.Instance.CurrentWorld.GetItem(InventoryTypes.Tries));
            inventoryManager.GetByKey(InventoryTypes.Speed).SetLevels(ConfigData.Current.WorldsConfig.WorldConfigList[CurrentWorldId - 1].SegmentConfigList[CurrentSegmentId].MaxEngine, GameData.Instance.CurrentWorld.GetItem(InventoryTypes.Speed));
            inventoryManager.GetByKey(InventoryTypes.Boost).SetLevels(ConfigData.Current.WorldsConfig.WorldConfigList[CurrentWorldId - 1].SegmentConfigList[CurrentSegmentId].MaxNitro, GameData.Instance.CurrentWorld.GetItem(InventoryTypes.Boost));
        }
        catch (Exception error)
        {
            Debug.LogWarning(error);
        }

        

    }

    /// <summary>
    /// Смена текущего состояния игры - поход по стадиям геймплея
    /// </summary>
    /// <param name="newState"></param>
    public void SetState(State newState)
    {
        // Asking for the current state again does nothing; ReSetState gets round this by clearing
        // currentState first.
        if (newState == currentState)
        {
            return;
        }

        // Order matters: the leaving event gets the old state, then the per-state work runs, then
        // the entering event and the stream fire. currentState is updated last, so handlers still
        // read the previous CurrentState.
        if (OnLeavingState != null)
        {
            OnLeavingState(currentState);
        }

        // -----------
        switch (newState)
        {
            case State.Play:
                Analytic.StartRace();
                player.Run();
                competitor.Run();
                break;
            case State.Menu:
                // Menu reloads the saved world and segment, rebuilds the track, puts both cars at
                // the start and sets FinishLine to the segment's unlock distance. For example,
                // world 2, segment 0 reads WorldConfigList[1].SegmentConfigList[0].
                CurrentWorldId = GameData.Instance.CurrentWorldId;
                CurrentSegmentId = GameData.Instance.CurrentSegmentId;
                worldBuilder.ClearAndBuild();
                ResetCharacters();
                cameraFollow.SetCameraMode(CameraFollow.CameraModes.Default);

                ApplyConfigData();

                FinishLine = ConfigData.Current.WorldsConfig.WorldConfigList[CurrentWorldId - 1].SegmentConfigList[CurrentSegmentId].UnlockDistance;
                
                break;
            case State.Finish:
                Analytic.FinishRace(Mathf.RoundToInt(player.TravelDistance));
                cameraFollow.SetCameraMode(CameraFollow.CameraModes.FocusOnWin);
                break;
            default:
                break;
        }

        if (OnEnteringState != null)
        {
            OnEnteringState(newState);
        }
        stateChanger.OnNext(newState);

        currentState = newState;
    }

    public void BackdropClick()
    {
        switch (currentState)
        {
            case State.Menu:
                SetState(State.Play); SFX.PlayButton();
                BaiduAdManager.RequestInterstitialAd();
                BaiduAdManager.RequestVideoAd();
                break;
            case State.Play:
            case State.Ready:
                // Taps in Ready or Play go to the player.
                player.PlayerTap();
                break;
            default:
                break;
        }
    }

    void Update()
    {
        switch (CurrentState)
        {
            case State.Play:
            case State.WaitForFinish:
            {
                // The checks run in this order, so a player at the line wins even if the
                // competitor has also crossed it.
                if (player.TravelDistance >= FinishLine)
                {
                    player.SetState(PlayerCharacter.State.Finished);
                    // finishedState is set before SetState so that Finish handlers can read the
                    // outcome.
                    finishedState = FinishState.PlayerWon;
                    SetState(State.Finish);

                    CurrentWorldId = GameData.Instance.CurrentWorldId;
                    CurrentSegmentId = GameData.Instance.CurrentSegmentId;

                    // Advances to the next segment but stops at the last one: with 3 segments,
                    // segment 2 becomes 3, fails the bound and drops back to 2.
                    if (++CurrentSegmentId >= ConfigData.Current.WorldsConfig.WorldConfigList[CurrentWorldId - 1].SegmentConfigList.Count)
                    {
                        CurrentSegmentId--;
                    }

                    // Saved before SetDistance, which may unlock the next world and saves again.
                    GameData.Instance.CurrentSegmentId = CurrentSegmentId;
                    GameData.Instance.Save();

                    GameData.Instance.SetDistance((int)player.TravelDistance);
                }
                else if ((competitor.TravelDistance >= FinishLine) &&
                         (player.CurrentState == PlayerCharacter.State.Running ||
                          player.CurrentState == PlayerCharacter.State.Finishing))
                {
                    // The competitor wins only while the player is still Running or Finishing; a
                    // player already Finished or Crashed falls to the branches below.
                    competitor.SetState(PlayerCharacter.State.Finished);
                    player.SetState(PlayerCharacter.State.Finished);
                    finishedState = FinishState.PlayerLost;
                    SetState(State.Finish);
                } 
                else if (player.CurrentState == PlayerCharacter.State.Finished)
                {
                    // The player stopped short of the line without crashing.
                    finishedState = FinishState.PlayerUnderpower;
                    SetState(State.Finish);
                }
                else if (player.CurrentState == PlayerCharacter.State.Crashed)
                {
                    finishedState = FinishState.PlayerCrashed;
                    SetState(State.Finish);
                }
            }
            break;
            case State.Finish:
            {
                // During Finish, either car that is still rolling over the line is marked
                // Finished.
                if (player.CurrentState != PlayerCharacter.State.Finished &&
                    player.TravelDistance >= FinishLine)
                {
                    player.SetState(PlayerCharacter.State.Finished);
                }

                if (competitor.CurrentState != PlayerCharacter.State.Finished &&
                    competitor.TravelDistance >= FinishLine)
                {
                    competitor.SetState(PlayerCharacter.State.Finished);
                }
            }
            break;
            default:
                break;
        }
    }

    public void ResetCharacters()
    {
        player.SetState(PlayerCharacter.State.Idle);
        player.SetToStartPosition(PlayerLaneX);
        competitor.SetState(PlayerCharacter.State.Idle);
        competitor.SetToStartPosition(CompetitorLaneX);
    }

    /// <summary>
    /// Смена игры на состояние без перетирания данных о предыдуших данных
    /// </summary>
    /// <param name="newState"></param>
    internal void ReSetState(State newState)
    {
        // Forces a real transition even to the same state; OnLeavingState then reports Undefined.
        currentState = State.Undefined;
        SetState(newState);
    }

    public int EarnedCoins
    {
        get{
            // Coins for this run, taken from the player's distance through its config, so the
            // value changes as the distance does.
            return player.PlayerCore.CurrentConfig.CoinsByDistance(player.TravelDistance);
        }
        
    }
}
