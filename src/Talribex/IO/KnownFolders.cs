/*
 * Gives a folder path under the user profile: Downloads is the profile path plus "Downloads", and
 * any other value falls back to the profile itself.
 */
using System;
using System.IO;

namespace Talribex.IO
{
    public enum KnownFolder
    {
        Downloads,
    }

    // 使用者的資料夾 (Windows 的 Known Folders)
    public static class KnownFolders
    {
        public static string GetPath(KnownFolder folder)
        {
            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            switch (folder)
            {
                case KnownFolder.Downloads:
                    return Path.Combine(home, "Downloads");
            }
            return home;
        }
    }
}
