/*
 * Inverts the human animator's result triggers for the opponent. It plays "win" when the game
 * finishes without the player winning, and on reaching its own Finished state it picks "win" or
 * "lose" opposite to the player's result. Idle and Crashing map to the same triggers as the base
 * class.
 */
using UnityEngine;
using Zenject;
using UniRx;

public class OpponentHumanAnimator : PlayerHumanAnimator
{
    protected override void OnManagerStateChange(GamePlayManager.State newState)
    {
        if (newState == GamePlayManager.State.Finish)
        {
            if (manager.FinishedState != GamePlayManager.FinishState.PlayerWon)
            {
                animator.SetTrigger("win");
            }
        }
    }

    protected override void OnPlayerStateChange(PlayerCharacter.State newState)
    {
        switch (newState)
        {
            case PlayerCharacter.State.Idle:
                animator.SetTrigger("idle");
                break;
            case PlayerCharacter.State.Crashing:
                animator.SetTrigger("die");
                break;
            case PlayerCharacter.State.Finished:
                if (manager.FinishedState != GamePlayManager.FinishState.PlayerWon)
                {
                    animator.SetTrigger("win");
                }
                else
                {
                    animator.SetTrigger("lose");
                }
                break;
        }
    }
}
