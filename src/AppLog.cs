/*
 * Forwards log messages to Unity's Debug.Log without adding anything.
 */
using UnityEngine;

public class AppLog
{
    public static void Log(string message) => Debug.Log(message);
}
