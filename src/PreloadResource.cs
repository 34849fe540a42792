/*
 * Loads a list of resource paths from the Config/preload resource. For each path it keeps the
 * loaded prefab, one inactive template instance and a pool of spare copies. read parses a version
 * byte and an int count, then builds one ResourceInfo per entry, and each entry loads its prefab
 * while it is being read; write saves the same layout back. queryGameObj hands out a pooled copy
 * or a fresh clone of the template, and releaseGameObj takes copies back by matching their names.
 */
using UnityEngine;
using System.Collections.Generic;
using Talribex.IO;
using Talribex.Editor;

using Talribex;

public class PreloadResource
{
    static PreloadResource theOne;

    public class ResourceInfo
    {
        /// <summary>
        /// Shared parent objects: goBank holds released copies, and goBankInit holds the inactive
        /// template of every ResourceInfo.
        /// </summary>
        static GameObject goBank = new GameObject("ResourceInfo");
        static GameObject goBankInit = new GameObject("ResourceInfo.Init");

        Object prefab = null;
        GameObject initGO = null;

        string pathName = "";

        List<GameObject> vObjPool = new List<GameObject>();

        public ResourceInfo()
        {
        }

        public ResourceInfo(BinReader io)
        {
            read(io);
        }

        public ResourceInfo(string _pathName)
        {
            _init(_pathName);
        }

        /// <summary>
        /// When Resources.Load finds nothing, pathName is set to null and no template is made.
        /// </summary>
        void _init(string _pathName)
        {
            pathName = _pathName;

            prefab = Resources.Load(pathName);

            if (prefab == null)
            {
                pathName = null;
                return;
            }

            try
            {
                // The template sits under goBankInit and is deactivated, so it stays out of play
                // while clones are made from it; a failed cast or instantiate is only logged.
                initGO = (GameObject)GameObject.Instantiate(prefab);
                initGO.transform.parent = goBankInit.transform;
                initGO.SetActive(false);
                initGO.name = pathName;
            }
            catch
            {
                Debug.Log("ResourceInfo._init fail : " + pathName);
            }
        }

        public Object getPrefab()
        {
            return prefab;
        }

        /// <summary>
        /// When the pool is empty, the template is cloned and the clone is named pathName so
        /// releaseGameObj accepts it later; otherwise the oldest pooled copy is taken.
        /// </summary>
        public GameObject queryGameObj()
        {
            if (vObjPool.Count == 0)
            {
                GameObject res = GameObject.Instantiate(initGO) as GameObject;
                res.name = pathName;
                return res;
            }

            GameObject go = vObjPool[0];
            vObjPool.RemoveAt(0);

            return go;
        }

        public Object checkPrefab(string _pathName)
        {
            if (pathName == _pathName)
            {
                return prefab;
            }

            return null;
        }

        public GameObject queryGameObj(string _pathName)
        {
            if (pathName == _pathName)
            {
                return queryGameObj();
            }

            return null;
        }

        /// <summary>
        /// Takes a copy back only if its name equals pathName, then reparents it under goBank and
        /// pools it without changing its active state; any other name returns false.
        /// </summary>
        public bool releaseGameObj(GameObject go)
        {
            if (pathName == go.name)
            {
                go.transform.parent = goBank.transform;
                vObjPool.Add(go);

                return true;
            }

            return false;
        }

        public void write(BinWriter io)
        {
            byte version = 0;
            io.write(version);

            io.write(pathName);
        }

        public void read(BinReader io)
        {
            byte version = 0;
            io.read(out version);

            io.read(out pathName);

            _init(pathName);
        }

        public void makeGUI()
        {

        }
    }

    List<ResourceInfo> vResourceInfo = new List<ResourceInfo>();
    List<ResourceInfo> vTmpResourceInfo = new List<ResourceInfo>();

    public PreloadResource()
    {
        theOne = this;
    }

    public void init()
    {
        read();
    }

    public void write()
    {
        BinWriter io = File.OpenWriteResource("Config/preload");
        
        if(io != null)
        {
            byte version = 0;
            io.write(version);
        
            io.write(vResourceInfo.Count);
            foreach (ResourceInfo info in vResourceInfo)
            {
                info.write(io);
            }
        
            io.release();

            File.RefreshUnityProject();
        }
    }

    /// <summary>
    /// Entries are appended to vResourceInfo without clearing it first, so each call adds the
    /// file's entries again.
    /// </summary>
    public void read()
    {
        BinReader io = File.OpenReadResource("Config/preload");

        if (io != null)
        {
            byte version = 0;
            io.read(out version);

            int count = 0;
            io.read(out count);
            while (count > 0)
            {
                ResourceInfo info = new ResourceInfo(io);
                vResourceInfo.Add(info);
                count--;
            }

            io.release();
        }
    }

    public static void makeGUI()
    {

    }
}
