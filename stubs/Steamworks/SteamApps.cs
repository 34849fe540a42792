// Stand-in for Steamworks.NET's AppId_t and SteamApps: no DLC is installed unless a test says so
using System.Collections.Generic;

namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }
    }

    public static class SteamApps
    {
        static readonly HashSet<uint> vInstalledDlc = new HashSet<uint>();

        /// <summary>
        /// Checks only the test-set list, never a Steam client.
        /// </summary>
        public static bool BIsDlcInstalled(AppId_t appID)
        {
            return vInstalledDlc.Contains(appID.m_AppId);
        }

        // for tests only: nothing in src or host may call this
        public static void SetDlcInstalledForTests(AppId_t appID, bool installed)
        {
            if (installed)
            {
                vInstalledDlc.Add(appID.m_AppId);
            }
            else
            {
                vInstalledDlc.Remove(appID.m_AppId);
            }
        }
    }
}
