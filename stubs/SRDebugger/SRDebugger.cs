// Plain stand-in for the SRDebugger debug panel, not rebuilt: its settings and Init. Once
// initialized, the panel's part is the example's command `sr MEMBER [VALUE]` on SROptions.Current.
using UnityEngine;

namespace SRDebugger
{
    public class Settings
    {
        public static Settings Instance { get; } = new Settings();

        public bool IsEnabled { get; set; } = true;
        public bool AutoLoad { get; set; } = true;
    }
}

public static class SRDebug
{
    public static bool IsInitialized { get; private set; }

    public static void Init()
    {
        if (!IsInitialized)
        {
            IsInitialized = true;
            Debug.Log("SRDebugger: initialized");
        }
    }
}
