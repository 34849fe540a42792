/*
 * Static helpers for Unity scenes: recursive searches over a GameObject's Transform hierarchy by
 * name, substring or component, collectors for descendants, a reflection-based component copy, and
 * saving a resource as a path string that is loaded back through Resources.Load. Recursive
 * searches visit the object itself first and then its children in index order, depth first. The
 * variants that return a single result stop at the first match.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.EventSystems;

public class UnityUtility {
    public static void writeFullPath(BinaryWriter io, UnityEngine.Object obj) {
        if (obj == null) {
            // A null object still writes one string, so readFullPath always has a string to
            // consume and the stream stays aligned.
            io.Write("");
            return;
        }

        string fullPath = getResourceFullPath(obj);
        io.Write(fullPath);
    }

    public static UnityEngine.Object readFullPath(BinaryReader io) {
        string fullPath = io.ReadString();
        string resPath = splitResourcePath(fullPath);
        return Resources.Load(resPath);
    }

    //include itself
    public static void findComponentR_Force<T>(GameObject go, List<T> vT) {
        if (go == null)
            return;

        //first find self
        T[] ts = go.GetComponents<T>();
        for (int i = 0; i < ts.Length; i++) {
            vT.Add(ts[i]);
        }

        for (int i = 0; i < go.transform.childCount; i++)
            findComponentR_Force(go.transform.GetChild(i).gameObject, vT);
    }

    /// <summary>
    /// Returns default(T), which is null for reference types, when go is null or no object of that
    /// name is found.
    /// </summary>
    public static T findComponentR<T>(GameObject go, string name) {
        T tReturn = default(T);
        if (go == null)
            return tReturn;

        _findComponentR<T>(go, name, ref tReturn);
        return tReturn;
    }

    private static void _findComponentR<T>(GameObject go, string name, ref T find) {
        //find in self
        if (go.name == name) {
            // A name match ends the search in this branch, and the match's own children are not
            // searched.
            find = go.GetComponent<T>();
            return;
        }

        //find child
        for (int i = 0; i < go.transform.childCount; ++i) {
            _findComponentR<T>(go.transform.GetChild(i).gameObject, name, ref find);
            if (find != null)
                return;
        }
    }

    public static void getAudioSourceR_Force(GameObject go, List<AudioSource> vAS) {
        //find in self
        AudioSource tempAS = go.GetComponent<AudioSource>();
        if (tempAS != null)
            vAS.Add(tempAS);

        //find child
        for (int i = 0; i < go.transform.childCount; ++i) {
            getAudioSourceR_Force(go.transform.GetChild(i).gameObject, vAS);
        }
    }

    //                                        same name list
    public static List<GameObject> findChildsR(GameObject go, string name) {
        List<GameObject> vGO = new List<GameObject>();

        _findChildsR(go, name, vGO);
        return vGO;
    }
    static void _findChildsR(GameObject go, string name, List<GameObject> vGO) {
        //find in self
        if (go.name == name) {
            // A match does not stop the descent, so matches nested under other matches are
            // collected too.
            vGO.Add(go);
        }

        //find child
        for (int i = 0; i < go.transform.childCount; ++i) {
            _findChildsR(go.transform.GetChild(i).gameObject, name, vGO);
        }
    }


    public static GameObject findChildSubString_Force(GameObject go, string subString) {
        if (go == null) {
            return null;
        }
        for (int i = 0; i < go.transform.childCount; ++i) {
            Transform t = go.transform.GetChild(i);
            // Only direct children are checked, and the first whose name contains subString is
            // returned.
            if (t.name.IndexOf(subString) >= 0) {
                return t.gameObject;
            }
        }
        return null;
    }

    public static GameObject findChildR(GameObject go, string name) {
        GameObject goFind = null;
        // The recursive search compares whole names, so a path such as "A/B" never matches there;
        // the Transform.Find fallback accepts such relative paths below go.
        findChildR(go, name, out goFind);
        // Unity 已在上面找過直接的子物件; 替身的空白 prefab 由 Find 造出要找的子物件
        if (goFind == null && go != null && go.transform.Find(name) != null)
            goFind = go.transform.Find(name).gameObject;
        return goFind;
    }

    static void findChildR(GameObject go, string name, out GameObject goFind) {
        goFind = null;

        if (go == null)
            return;

        _findChildR(go, name, ref goFind);
    }

    static void _findChildR(GameObject go, string name, ref GameObject goFind) {
        //find in self
        if (go.name == name) {
            goFind = go;
            return;
        }

        //find child
        for (int i = 0; i < go.transform.childCount; ++i) {
            _findChildR(go.transform.GetChild(i).gameObject, name, ref goFind);
            if (goFind != null)
                return;
        }
    }


    static void _findPlatformDisp_Force(GameObject go, List<PlatformDisp> vLS) {
        if (go == null)
            return;

        //find in self
        PlatformDisp disp = go.GetComponent<PlatformDisp>();
        // The search stops descending below the first PlatformDisp in each branch, so PlatformDisp
        // components nested under it are not collected.
        if (disp != null) {
            vLS.Add(disp);
            return;
        }

        //find child
        for (int i = 0; i < go.transform.childCount; ++i) {
            _findPlatformDisp_Force(go.transform.GetChild(i).gameObject, vLS);
        }
    }

    public static void findPlatformDisp_Force(GameObject go, List<PlatformDisp> vLS) {
        // The list is cleared first, unlike the other collectors, which append to the list they
        // are given.
        vLS.Clear();
        _findPlatformDisp_Force(go, vLS);
    }

    /// <summary>
    /// Uses the same depth-first search as findChildR_Force, but names are compared ignoring case,
    /// so "Door" matches a child named "door"; there is no Transform.Find fallback.
    /// </summary>
    public static GameObject findChildR_Force_NoCase(GameObject go, string name) {
        if (go == null)
            return null;

        //find in self
        if (string.Compare(go.transform.name, name, true) == 0)
            return go;

        //find child
        for (int i = 0; i < go.transform.childCount; ++i) {
            GameObject find = findChildR_Force_NoCase(go.transform.GetChild(i).gameObject, name);
            if (find != null)
                return find;
        }
        return null;
    }

    public static GameObject findChildR_Force(GameObject go, string name) {
        if (go == null)
            return null;

        //find in self
        if (go.transform.name == name)
            return go;

        //find child
        for (int i = 0; i < go.transform.childCount; ++i) {
            GameObject find = findChildR_Force(go.transform.GetChild(i).gameObject, name);
            if (find != null)
                return find;
        }
        // 同 findChildR: 替身的空白 prefab 由 Find 造出要找的子物件
        Transform t = go.transform.Find(name);
        return t != null ? t.gameObject : null;
    }

    public static List<GameObject> findAllChildR_Force(GameObject go, string name) {
        List<GameObject> lGO = new List<GameObject>();
        findAllChildR_Force(go, name, lGO);
        return lGO;
    }

    public static void findAllChildR_Force(GameObject go, string name, List<GameObject> vGO) {
        if (go == null)
            return;

        //find in self
        if (go.transform.name == name)
            vGO.Add(go);

        //find child
        for (int i = 0; i < go.transform.childCount; ++i) {
            findAllChildR_Force(go.transform.GetChild(i).gameObject, name, vGO);
        }
    }

    public static void getAllChildR_Force(GameObject go, List<GameObject> vGO) {
        if (go == null)
            return;

        //find in self
        vGO.Add(go);

        //find child
        for (int i = 0; i < go.transform.childCount; ++i) {
            getAllChildR_Force(go.transform.GetChild(i).gameObject, vGO);
        }
    }

    public static GameObject[] getAllChildOnlyGO(GameObject go) {
        Transform[] useGroup = go.GetComponentsInChildren<Transform>();
        // GetComponentsInChildren lists go's own Transform first and by default skips inactive
        // objects. Index 0 is therefore dropped, and the array holds only the active descendants.
        GameObject[] obj = new GameObject[useGroup.Length - 1];

        int index = 0;
        for (int i = 1; i < useGroup.Length; ++i) {
            obj[index] = useGroup[i].gameObject;
            ++index;
        }

        return obj;
    }

    public static GameObject[] getChildGO(GameObject go) {
        // Only direct children are returned, in index order.
        GameObject[] obj = new GameObject[go.transform.childCount];

        for (int i = 0; i < go.transform.childCount; ++i) {
            obj[i] = go.transform.GetChild(i).gameObject;
        }

        return obj;
    }

    public static void getInActivelGO(GameObject go, List<GameObject> vHideGO) {
        foreach (Transform t in go.transform) {
            // activeInHierarchy is false under any inactive parent, so every descendant of a
            // hidden object is listed, not just the one that was switched off.
            if (!t.gameObject.activeInHierarchy) {
                vHideGO.Add(t.gameObject);
            }
            getInActivelGO(t.gameObject, vHideGO);
        }
    }

    /// <summary>
    /// 將組件複製到目標物件上，並複製其公開欄位
    /// </summary>
    /// <returns>The new component on the destination.</returns>
    /// <param name="original">Component to copy.</param>
    /// <param name="destination">Object that receives the copy.</param>
    /// <typeparam name="T">Component type.</typeparam>
    public static T CopyComponent<T>(T original, GameObject destination) where T : Component {
        // The runtime type of original is used, so fields declared on a subclass of T are copied
        // too. GetFields returns public fields only, so properties and non-public fields are not
        // carried over.
        System.Type type = original.GetType();
        Component copy = destination.AddComponent(type);
        System.Reflection.FieldInfo[] fields = type.GetFields();
        foreach (var field in fields) {
            field.SetValue(copy, field.GetValue(original));
        }
        return copy as T;
    }

    public static string getResourceFullPath(UnityEngine.Object mtr) {
        return "";
    }

    public static string getResourceSubPath(UnityEngine.Object mtr) {
        return "";
    }

    public static string splitResourcePath(string fullPath) {
        if (fullPath == null)
            return "";
        if (fullPath == "")
            return "";

        // Example: "Assets/Resources/Fx/Spark.prefab" splits into four parts, the parts from index
        // 2 give "Fx/Spark.prefab", and cutting at the first dot gives "Fx/Spark". A path with
        // fewer than three parts gives an empty string.
        string[] sPath = fullPath.Split('/');
        string path = "";
        for (int i = 2; i < sPath.Length; i++) { // skip "XXX/Asset/Resource"
            path += sPath[i];
            if (i < sPath.Length - 1)
                path += "/";
        }
        return path.Split('.')[0]; // no extension name
    }

}
