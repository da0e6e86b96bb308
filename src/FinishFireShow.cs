/*
 * Turns on the side fire and the confetti when a race finishes with the player winning.
 */
using System;
using UnityEngine;
using Zenject;
using UniRx;

public class FinishFireShow : MonoBehaviour
{
    [SerializeField]
    private GameObject sideFireShow;
    [SerializeField]
    private ParticleSystem confettis;
    [Inject]
    private GamePlayManager manager;
    // Use this for initialization
    void Start()
    {
        manager.StateChangeAsObservable().Subscribe(OnGamePlayStateChange);
    }

    private void OnGamePlayStateChange(GamePlayManager.State newState)
    {
        if (newState == GamePlayManager.State.Finish)
        {
            if (manager.FinishedState == GamePlayManager.FinishState.PlayerWon)
            {
                sideFireShow.SetActive(true);
                confettis.Play(true);
            }
            // A finish the player lost leaves the effects as they are; only a later non-Finish
            // state hides the fire and stops the confetti.
            return;
        }
        sideFireShow.SetActive(false);
        confettis.Stop();
    }

}
