/*
 * Stores a Unity object reference in a binary stream as a path string, writing an empty string for
 * null, and reads it back with Resources.Load after turning the stored path into a
 * Resources-relative name.
 */
using System;
using System.IO;
using UObj = UnityEngine.Object;

namespace Talribex.Editor
{
    public class UnityUtility
    {
        public static void writeFullPath(BinaryWriter io, UObj obj)
        {
            if (obj == null)
            {
                io.Write("");
                return;
            }
            else
            {
                string path = getResourceFullPath(obj);
                io.Write(path);
            }
        }

        public static UObj readFullPath(BinaryReader io)
        {
            return UnityEngine.Resources.Load(splitResourcePath(io.ReadString()));
        }


        public static string getResourceFullPath(UObj mtr)
        {
            return "";
        }

        /// <summary>
        /// Drops the first two '/' segments and everything from the first '.' on:
        /// "Assets/Resources/Fx/Hit.prefab" gives "Fx/Hit". Null, empty or fewer than three
        /// segments give "".
        /// </summary>
        public static string splitResourcePath(string fullPath)
        {
            if (fullPath == null) return "";
            if (fullPath == "") return "";

            string[] splits = fullPath.Split('/');

            String str = "";
            for (int i = 2; i < splits.Length; i++)
            {
                str += splits[i];
                if (i < splits.Length - 1) str += "/";
            }

            return str.Split('.')[0];
        }
    }
}
