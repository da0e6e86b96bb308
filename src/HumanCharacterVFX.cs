/*
 * Plays trail particles in response to the engine's tap level. Level 1 starts the smoke trail,
 * level 2 starts both smoke and wind, and each tap restarts a one-second timer after which both
 * trails stop. If either trail is unassigned, a warning is logged and no taps are observed.
 */
using System;
using UnityEngine;
using UniRx;

public class HumanCharacterVFX : MonoBehaviour
{
    private PlayerCharacter player;
    [SerializeField]
    private ParticleSystem smokeyTrail;
    [SerializeField]
    private ParticleSystem windyTrail;

    private IDisposable timer;

    void Start()
    {
        player = GetComponentInParent<PlayerCharacter>();
        if (smokeyTrail == null)
        {
            Debug.LogWarning("smokeyTrail is null on " + name);
            return;
        }
        if (windyTrail == null)
        {
            Debug.LogWarning("windyTrail is null on " + name);
            return;
        }
        player.PlayerCore.TapLevelAsObservable().Subscribe(OnTapTap);
    }

    private void OnTapTap(int level)
    {
        if (level > 0)
        {
            smokeyTrail.Play(true);
        }
        if (level > 1)
        {
            windyTrail.Play(true);
        }
        // Disposing the previous timer makes the trails stop one second after the latest tap, not
        // the first.
        if (timer != null)
        {
            timer.Dispose();
            timer = null;
        }
        timer = Observable.Timer(TimeSpan.FromMilliseconds(1000)).Subscribe(_ => {
            smokeyTrail.Stop(true);
            windyTrail.Stop(true);
        });
    }

}
