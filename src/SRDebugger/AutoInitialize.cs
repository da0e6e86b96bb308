/*
 * At load time, initialises SRDebug when its settings are both enabled and set to auto-load.
 */
using UnityEngine;

namespace SRDebugger
{
    public static class AutoInitialize
    {
        [RuntimeInitializeOnLoadMethod]
        public static void OnLoad()
        {
            if (Settings.Instance.IsEnabled && Settings.Instance.AutoLoad)
            {
                SRDebug.Init();
            }
        }
    }
}
