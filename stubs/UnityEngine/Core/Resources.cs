// Stand-in for UnityEngine.Resources: files of Assets/Resources as TextAssets, blank placeholders for the rest
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] ENDINGS = { ".bytes", ".txt", ".tsv", ".json", "" };
        static readonly Dictionary<string, Object> vLoaded = new Dictionary<string, Object>();
        static string curRoot;

        // NIGHT_RESOURCES (read each time: a test may point it at a copy), else the Assets/Resources found walking up
        // from the current folder (then from the program's folder)
        internal static string root()
        {
            string env = Environment.GetEnvironmentVariable("NIGHT_RESOURCES");
            if (!string.IsNullOrEmpty(env))
            {
                return Path.GetFullPath(env);
            }
            if (curRoot != null)
            {
                return curRoot;
            }
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string p = Path.Combine(d.FullName, "Assets", "Resources");
                    if (Directory.Exists(p))
                    {
                        return curRoot = p;
                    }
                }
            }
            return curRoot = Path.Combine(Directory.GetCurrentDirectory(), "Assets", "Resources");
        }

        public static Object Load(string path)
        {
            return load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)load(path, typeof(T));
        }

        static Object load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            if (vLoaded.TryGetValue(key, out Object found) && found)
            {
                return found;
            }
            Object o = loadNew(path, type);
            // files are read anew each time (they may have been written since); the blanks stay the same objects
            if (o != null && !(o is TextAsset))
            {
                vLoaded[key] = o;
            }
            return o;
        }

        static Object loadNew(string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string ending in ENDINGS)
                {
                    string file = Path.Combine(root(), path + ending);
                    if (File.Exists(file))
                    {
                        TextAsset t = new TextAsset(File.ReadAllBytes(file));
                        t.name = name;
                        return t;
                    }
                }
                // Asked for as a TextAsset, a missing file gives null, as in Unity; asked for as
                // Object, the search goes on and ends in a blank GameObject.
                if (type == typeof(TextAsset))
                {
                    return null;
                }
            }
            // Unity's Load gives null for a missing asset; here a GameObject or component gets a
            // blank prefab, and any other concrete type a blank object bearing the file's name.
            if (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(name);
                go.bPlaceholder = true;
                UnityLoop.makeAsset(go);
                return type.IsAssignableFrom(typeof(GameObject)) ? go : go.GetComponent(type);
            }
            if (type.IsAbstract)
            {
                return null;
            }
            Object blank = type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? (Object)Activator.CreateInstance(type, true)
                : (Object)RuntimeHelpers.GetUninitializedObject(type);
            blank.name = name;
            return blank;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            vLoaded.Clear();
            return new AsyncOperation();
        }
    }
}
