// Stand-in for the game's Steam input manager (its Steam plugin's scene component): the type of the first controller Steam Input sees
using Steamworks;
using UnityEngine;

public class SteamInputManager : MonoBehaviour
{
    public static SteamInputManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public ESteamInputType getInputType()
    {
        InputHandle_t[] vHandle = new InputHandle_t[SteamInput.STEAM_INPUT_MAX_COUNT];
        if (SteamInput.GetConnectedControllers(vHandle) == 0)
        {
            return ESteamInputType.k_ESteamInputType_Unknown;
        }
        return SteamInput.GetInputTypeForHandle(vHandle[0]);
    }
}
