// Stand-in for Steamworks.NET's SteamManager: no Steam client runs here, so Steam is never initialized
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized
    {
        // Always false, unlike Steamworks.NET's SteamManager.
        get { return false; }
    }
}
