/*
 * Loads objects from per-file asset bundles under a subfolder of the bundle root and caches each
 * result by file name. Repeated loads therefore return the same object. Every attempt is recorded,
 * including failed ones, and release unloads all bundles and empties the cache.
 */
using System.Collections.Generic;
using UnityEngine;

 
public class AssetFileInfo
{
	public string fileName; 
	public Object prefab;
	AssetBundle assetBundle; 

	public AssetFileInfo(string _fileName, AssetBundle _assetBundle, Object _prefab)
	{
		fileName = _fileName;
		assetBundle = _assetBundle;
		prefab = _prefab;
	}

	public void release()
	{
		fileName = null;
		if(assetBundle != null)
		{
			// Unload(false) frees the bundle itself but keeps objects already loaded from it.
			assetBundle.Unload(false);
			assetBundle = null;
		}
	}
}

public class AssetBundleGroupCharacter
{
	List<AssetFileInfo> vAssetFileInfo = new List<AssetFileInfo>();
	string streamingAssetSubPath;	
	public AssetBundleGroupCharacter(string _streamingAssetSubPath)
	{
		streamingAssetSubPath = _streamingAssetSubPath;
	}
	public void release()
	{

		for(int x=0; x<vAssetFileInfo.Count; x++)
		{
			vAssetFileInfo[x].release();
		}
		vAssetFileInfo.Clear();
	}

	AssetFileInfo loadUsed(string fileName)
	{
		for(int x=0; x<vAssetFileInfo.Count; x++)
		{
			if(vAssetFileInfo[x].fileName == fileName)
			{
				return vAssetFileInfo[x];
			}
		}
		return null;
	}

	Object loadNew(string fileName)
	{

		AssetBundle tempAB = AssetBundle.LoadFromFile( string.Format("{0}/{1}/{2}", AssetPrefabMan.GetAssetBundlePath(), streamingAssetSubPath, fileName.ToLower() ) );

		if(tempAB != null)
		{
			Object tempObj = tempAB.LoadAsset( fileName );
			AssetFileInfo afi = new AssetFileInfo(fileName, tempAB, tempObj);
			vAssetFileInfo.Add(afi);
			return tempObj;
		}
		else
		{
			// A failed open is still cached with a null object. Later loads of the same name
			// return null without reopening the file.
			AssetFileInfo afi = new AssetFileInfo(fileName, tempAB, null);
			vAssetFileInfo.Add(afi);
		}
		return null;
	}

	public Object load(string prefabPathName, string fileName)
	{
		AssetFileInfo afi = loadUsed(fileName);
		if(afi != null)
		{
			return afi.prefab;
		}
		else
		{
			return loadNew(fileName);
		}
	}
		
}
