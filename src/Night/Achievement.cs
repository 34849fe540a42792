/*
 * Unlocks, clears and resets Steam achievements through Steamworks user stats. Each call does
 * nothing unless SteamManager reports Steam as initialized, and any exception is swallowed, so an
 * achievement failure never stops the game.
 */
using Steamworks;

namespace Night
{
    public class Achievement
    {
        //保存成就解锁以及要传到Steam
        public static void Set( string name )
        {
            try
            {
                if ( SteamManager.Initialized )
                {
                    SteamUserStats.SetAchievement( name );
                    // Set sends the change to Steam right away; Clear and ResetAll do not call
                    // StoreStats themselves.
                    SteamUserStats.StoreStats();
                }
            }
            catch
            {
            }
        }
        //取消成就解锁
        public static void Clear( string name )
        {
            try
            {
                if ( SteamManager.Initialized )
                {
                    SteamUserStats.ClearAchievement( name );
                }
            }
            catch
            {
            }
        }

        public static void ResetAll()
        {
            try
            {
                if ( SteamManager.Initialized )
                {
                    // The true argument resets achievements as well as stats.
                    SteamUserStats.ResetAllStats( true );
                }
            }
            catch
            {
            }
        }
    }
}
