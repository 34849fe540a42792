/*
 * Lists the immediate subfolders of a folder as full paths, sorted ordinally so the order does not
 * depend on culture.
 */
using System;

namespace Talribex.IO
{
    public static class Directory
    {
        // 子資料夾的路徑, 依名稱排序
        public static string[] getSubFolder(string path)
        {
            string[] vFolder = System.IO.Directory.GetDirectories(path);
            Array.Sort(vFolder, StringComparer.Ordinal);
            return vFolder;
        }
    }
}
