/*
 * Holds TimeToTap and the static RemoteDownload flag that gates remote config.
 */
using UnityEngine;

public class GameSettings : MonoBehaviour
{
    public float TimeToTap = 3f;
 
    void Start()
    {
    }

    public static bool RemoteDownload = false;
}
