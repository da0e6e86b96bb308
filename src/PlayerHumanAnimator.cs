/*
 * Base animator for human racers. Start subscribes to the player's and the game manager's state
 * streams, mapping Idle and Crashing to "idle" and "die" and a finished game to "win" or "lose" by
 * the player's result. Update feeds engine speed into "Speed_f" each frame. The handlers are
 * virtual so subclasses can change the mapping, and the player reference falls back to a parent
 * PlayerCharacter during editor validation.
 */
using System;
using UnityEngine;
using Zenject;
using UniRx;

public class PlayerHumanAnimator : MonoBehaviour
{
    protected Animator animator;
    [SerializeField]
    protected PlayerCharacter player;

    [Inject]
    protected GamePlayManager manager;

    protected virtual void Awake()
    {
        animator = GetComponent<Animator>();
    }

    protected virtual void Start()
    {
        player.StateChangeAsObservable().Subscribe(OnPlayerStateChange);
        manager.StateChangeAsObservable().Subscribe(OnManagerStateChange);
    }

    protected virtual  void OnManagerStateChange(GamePlayManager.State newState)
    {
        if (newState == GamePlayManager.State.Finish)
        {
            if (manager.FinishedState == GamePlayManager.FinishState.PlayerWon)
            {
                animator.SetTrigger("win");
            }
            else
            {
                animator.SetTrigger("lose");
            }
        }
    }

    protected virtual  void OnPlayerStateChange(PlayerCharacter.State newState)
    {
        switch (newState)
        {
            case PlayerCharacter.State.Idle:
                animator.SetTrigger("idle");
                break;
            case PlayerCharacter.State.Crashing:
                animator.SetTrigger("die");
                break;
        }
    }

    protected virtual  void Update()
    {
        animator.SetFloat("Speed_f", player.PlayerCore.CurrentSpeed);
    }

    protected virtual  void OnValidate()
    {
        if (player == null)
        {
            player = GetComponentInParent<PlayerCharacter>();
        }
    }
}
