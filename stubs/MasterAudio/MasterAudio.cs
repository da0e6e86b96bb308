// Plain stand-in for the Master Audio sound library (DarkTonic.MasterAudio), not rebuilt: playing
// a sound group logs its name.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio
    {
        public static void PlaySound(string sType) => Debug.Log("Sound: " + sType);
    }
}
