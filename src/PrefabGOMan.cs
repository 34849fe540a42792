/*
 * Keeps one PrefabGOBank per prefab in a single static instance, reached through static wrappers.
 * A bank is taken from PrefabGOBank.Pool the first time a prefab is registered or queried. It goes
 * back to the pool when its releaseUnused returns true. Query hands out game objects from the
 * prefab's bank, and Release gives them back to that same bank.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Talribex.Geometry;

public class PrefabGOMan
{
    /// <summary>
    /// Created at type initialization, so the static wrappers need no setup call.
    /// </summary>
    static PrefabGOMan	theOne = new PrefabGOMan();
    //
    //	private
    //
    Dictionary<UnityEngine.Object,PrefabGOBank> dPrefabGOBank = new Dictionary<UnityEngine.Object,PrefabGOBank>();

    /// <summary>
    /// A known prefab returns what its existing bank holds. A new one gets a bank queried with
    /// true, the only difference from registerPrefabNoKeepOne, which passes false.
    /// </summary>
    UnityEngine.Object registerPrefab(UnityEngine.Object prefab)
    {
	if(prefab == null)	return null;
	PrefabGOBank	bank = null;
	if(dPrefabGOBank.TryGetValue(prefab,out bank))
	    return bank.getPrefab();
	bank = PrefabGOBank.Pool.Query(prefab,true);
	dPrefabGOBank.Add(prefab,bank);
	return bank.getPrefab();
    }
    public static void	MakeGUI()
    {
    }
    public static void	Dump()
    {
	theOne.dump();
    }
    void	dump()
    {
	foreach(KeyValuePair<UnityEngine.Object,PrefabGOBank>	kv in dPrefabGOBank)
	    kv.Value.dump();
    }
    UnityEngine.Object registerPrefabNoKeepOne(UnityEngine.Object prefab)
    {
	if(prefab == null)	return null;
	PrefabGOBank	bank = null;
	if(dPrefabGOBank.TryGetValue(prefab,out bank))
	    return bank.getPrefab();
	bank = PrefabGOBank.Pool.Query(prefab,false);
	dPrefabGOBank.Add(prefab,bank);
	return bank.getPrefab();
    }
    /// <summary>
    /// Null or empty paths and failed loads return null without creating a bank.
    /// </summary>
    UnityEngine.Object	registerResource(string pathName)
    {
	if(pathName == null)	return null;
	if(pathName ==  "")	return null;
	UnityEngine.Object	prefab = AssetPrefabMan.loadPrefab(pathName);
	if(prefab == null)	return null;
	return registerPrefab(prefab);
    }
    UnityEngine.Object registerResourceNoKeepOne(string pathName)
    {
	if(pathName == null)	return null;
	if(pathName ==  "")	return null;
	UnityEngine.Object	prefab = AssetPrefabMan.loadPrefab(pathName);
	if(prefab == null)	return null;
	return registerPrefabNoKeepOne(prefab);
    }
    public static void	RegisterPrefab(UnityEngine.Object prefab)
    {
	theOne.registerPrefab(prefab);
    }
    public static UnityEngine.Object	RegisterResource(string pathNamme)
    {
	return theOne.registerResource(pathNamme);
    }

    public static UnityEngine.Object	RegisterResourceNoKeepOne(string pathNamme)
    {
	return theOne.registerResourceNoKeepOne(pathNamme);
    }
    /// <summary>
    /// Same as registerResource: loads the prefab and registers it with the true flag.
    /// </summary>
    public UnityEngine.Object	preCreateFreeGameObject(string	prefabPathName)
    {
	return registerResource(prefabPathName);
    }
    /// <summary>
    /// Clearing the map means the next query or register creates a new bank for each prefab.
    /// </summary>
    public void	_release()
    {
	foreach(KeyValuePair<UnityEngine.Object,PrefabGOBank>	kv in dPrefabGOBank)
	    kv.Value._release();
	dPrefabGOBank.Clear();
    }
    void	releaseUnused()
    {
	// Keys are collected and removed after the loop, because changing a Dictionary during foreach
	// throws InvalidOperationException.
	List<UnityEngine.Object>	lDeledPrefab = new List<UnityEngine.Object>();
	foreach(KeyValuePair<UnityEngine.Object,PrefabGOBank>	kv in dPrefabGOBank)
	{
	    if(kv.Value.releaseUnused() == true)
	    {
		PrefabGOBank.Pool.Release(kv.Value);
		lDeledPrefab.Add(kv.Key);
	    }
	}
	for(int ii=0; ii<lDeledPrefab.Count; ii++) dPrefabGOBank.Remove(lDeledPrefab[ii]);
    }
    public static void	ReleaseUnused()
    {
	theOne.releaseUnused();
    }
    public static void	Release()
    {
	theOne._release();
    }
    public static UnityEngine.Object	PreCreateFreeGameObject(string	prefabPathName)
    {
	return theOne.preCreateFreeGameObject(prefabPathName);
    }
    /// <summary>
    /// An unseen prefab gets a bank queried with false, the same as the NoKeepOne path, before a
    /// game object is taken from it.
    /// </summary>
    public GameObject query(UnityEngine.Object prefab,Vector3 pos,GameObject parentGO,out GoParticleSys gops)
    {
	if(prefab == null)
	{
	    gops = null;
	    return null;
	}
	PrefabGOBank	bank = null;
	if(dPrefabGOBank.TryGetValue(prefab,out bank))
	    return bank.queryGO(prefab,pos,parentGO,out gops);
	bank = PrefabGOBank.Pool.Query(prefab,false);
	dPrefabGOBank.Add(prefab,bank);
	return bank.queryGO(prefab,pos,parentGO,out gops);
    }
    /// <summary>
    /// A prefab with no bank is ignored, so its game object is not handed back anywhere.
    /// </summary>
    public void release(UnityEngine.Object prefab,GameObject	go)
    {
	if(prefab == null)	return;
	PrefabGOBank	bank = null;
	if(dPrefabGOBank.TryGetValue(prefab,out bank))
	    bank.releaseGO(prefab,go);
    }
    public void updateSoundVolume()
    {
	foreach(KeyValuePair<UnityEngine.Object,PrefabGOBank>	kv in dPrefabGOBank)
	    kv.Value.updateSoundVolume();
    }
    public static GameObject Query(UnityEngine.Object prefab,Vector3 pos,GameObject parentGO,out GoParticleSys gops)
    {
        return theOne.query(prefab,pos,parentGO,out gops);
    }
    public static GameObject	Query(UnityEngine.Object prefab,Vector3 pos,GameObject parentGO)
    {
	// Discards the particle-system output for callers that don't need it.
	GoParticleSys	gops = null;
        return theOne.query(prefab,pos,parentGO,out gops);
    }
    public static void	Release(UnityEngine.Object prefab,GameObject go)
    {
	theOne.release(prefab,go);
    }
    public static void UpdateSoundVolume()
    {
	theOne.updateSoundVolume();
    }
}
