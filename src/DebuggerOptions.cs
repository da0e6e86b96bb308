/*
 * Calls SRDebug.Init at runtime load, only in development builds.
 */
using UnityEngine;

public class DebuggerOptions {
    [RuntimeInitializeOnLoadMethod]
    public static void EnableDebugger() {
        if (Debug.isDebugBuild) {
            SRDebug.Init();
        }
    }
}
