// Stand-in for Steamworks.NET's SteamInput, InputHandle_t and ESteamInputType: no controller is connected
namespace Steamworks
{
    public enum ESteamInputType
    {
        k_ESteamInputType_Unknown,
        k_ESteamInputType_SteamController,
        k_ESteamInputType_XBox360Controller,
        k_ESteamInputType_XBoxOneController,
        k_ESteamInputType_GenericGamepad,
        k_ESteamInputType_PS4Controller,
        k_ESteamInputType_AppleMFiController,
        k_ESteamInputType_AndroidController,
        k_ESteamInputType_SwitchJoyConPair,
        k_ESteamInputType_SwitchJoyConSingle,
        k_ESteamInputType_SwitchProController,
        k_ESteamInputType_MobileTouch,
        k_ESteamInputType_PS3Controller,
    }

    public struct InputHandle_t
    {
        public ulong m_InputHandle;
    }

    public static class SteamInput
    {
        public const int STEAM_INPUT_MAX_COUNT = 16;

        // fills handlesOut with the connected controllers and answers how many there are: none here
        public static int GetConnectedControllers(InputHandle_t[] handlesOut)
        {
            return 0;
        }

        public static ESteamInputType GetInputTypeForHandle(InputHandle_t inputHandle)
        {
            return ESteamInputType.k_ESteamInputType_Unknown;
        }
    }
}
