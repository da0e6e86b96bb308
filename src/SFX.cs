/*
 * Static helpers that play named MasterAudio sounds for game events, one method per sound.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public static class SFX {
    public static void RunGood () {
        MasterAudio.PlaySound ("Run1");

    }

    public static void RunPerfect () {
        MasterAudio.PlaySound ("Run2");
    }

    public static void GameOver () {
        // Picks one of the two game-over sounds at random, with roughly even odds.
        if (Random.value > 0.5f) {
            MasterAudio.PlaySound ("GameOver1");
        } else {
            MasterAudio.PlaySound ("GameOver2");
        }
    }

    public static void PowerUp () {
        MasterAudio.PlaySound ("PowerUp");
    }

    public static void PlayButton () {

        MasterAudio.PlaySound ("PlayButton");
    }

    public static void Collect () {
        MasterAudio.PlaySound ("Collect");

    }

    internal static void Run (ModelInputStatus inputState, Object context = null) {
        // Maps the tap result to a run sound: Good and Perfect each play their own, while Normal
        // and any other state play nothing.
        switch (inputState.State) {
            case ModelInputState.Normal:
                break;
            case ModelInputState.Good:
                RunGood ();
                break;
            case ModelInputState.Perfect:
                RunPerfect ();
                break;
        }
    }

  public static void Click () { 
       MasterAudio.PlaySound ("Click"); 
  }
}
