/*
 * Maps sound asset paths to Unity asset bundles that are opened on demand, and saves the list of
 * known bundles in a binary table. AssetBundleGroup derives a bundle key from a path and asks the
 * matching AssetBundleFileInfo for the clip. Each AssetBundleFileInfo opens its bundle on the
 * first load and reuses it after that. The table holds a version byte, a short count and one entry
 * per bundle, and is read back in the same order.
 */
using System.Collections.Generic;

using UnityEngine;
using Talribex.Geometry;
using Talribex.IO;

internal class AssetBundleFileInfo
{
	public string assetBundleFileName;
	AssetBundle assetBundle;

	public AssetBundleFileInfo(string _assetBundleFileName)
	{
		assetBundleFileName = _assetBundleFileName;
	}

	public AssetBundleFileInfo(BinReader io)
	{
		read(io);
	}

	public UnityEngine.AudioClip load(string fileName, string directoryName)
	{
		// A failed open leaves the field null, so the next call tries to open the bundle again.
		if(assetBundle == null)
		{
			string path = path = string.Format("{0}/{1}/{2}{3}", 
	                      				AssetPrefabMan.GetAssetBundlePath(), directoryName, AssetBundleGroup.ASSET_FILE_PREFIX, assetBundleFileName);
			assetBundle = AssetBundle.LoadFromFile(path);
		}
		if(assetBundle != null)
		{
			return assetBundle.LoadAsset<UnityEngine.AudioClip>(fileName);
		}
		return null;
	}

	public void write(BinWriter io)
	{
		byte version_file = 0;
		io.write(version_file);
		io.write(assetBundleFileName);		
	}

	void read(BinReader io)
	{
		byte version_file = 0;
		io.read(out version_file);
		io.read(out assetBundleFileName);	
	}
}

 
public class AssetBundleGroup
{
	public static string ASSET_FILE_PREFIX = "z_";
	int initOffset; 

	Dictionary<string, AssetBundleFileInfo> dAssetBundleFileInfo = new Dictionary<string, AssetBundleFileInfo>();

	string tableFileName = "Config/asset_bundle_sound.tbl";
	public enum GROUP
	{
		SOUND,
	}

	string[] vSkipPrefixPath = new string[]
	{
		"Sound_Mini/",
		"music/"
	};


	string directoryName = "Sound";
	
	public AssetBundleGroup(bool bReadTable, GROUP group)
	{
		if(bReadTable)
		{
			read();
		}

		if(group == GROUP.SOUND)
		{
			directoryName = "Sound";
			vSkipPrefixPath = new string[]
			{
				"Sound_Mini/",
				"music/"
			};
			tableFileName = "Config/asset_bundle_sound.tbl";
		}

		// This is the number of characters to strip from the front of a path, so "Sound/" gives 6.
		initOffset = (directoryName + "/").Length;
	}


	public void addAssetBundle(string assetBundleFileName)
	{
		dAssetBundleFileInfo.Add(assetBundleFileName, new AssetBundleFileInfo(assetBundleFileName));
	}

	public UnityEngine.AudioClip load(string pathName)
	{
		if(pathName  == null) return null;
		if(pathName == "") return null;		

		// A path containing any of these fragments is refused. The check runs before lowercasing,
		// so it is case-sensitive.
		for(int x=0; x<vSkipPrefixPath.Length; x++)
		{
			if(pathName.IndexOf( vSkipPrefixPath[x] )  >= 0)
			{
				return null;
			}
		}
		pathName = pathName.ToLower();
		//Sound/7_A/B/8_awake_03.assetBundle
		int lastPathIndex = pathName.LastIndexOf('/');
		string fileName = pathName.Substring(   lastPathIndex + 1);//8_awake_03.assetBundle
		// Example: "sound/7_a/b/8_awake_03.assetbundle" with an offset of 6 leaves
		// "7_a/b/8_awake_03.assetbundle". Dropping the file name and its slash leaves "7_a/b",
		// which becomes the key "7_a_b". The lookup uses this lowercased key.
		string assetBundleFileName = pathName.Substring(initOffset); 
		int len = assetBundleFileName.Length - fileName.Length - 1;
		// A file that sits directly in the group directory gives a negative length, so no clip is
		// returned.
		if(len < 0) return null;
		assetBundleFileName = assetBundleFileName.Substring(0,len);
		assetBundleFileName = assetBundleFileName.Replace('/', '_');
		AssetBundleFileInfo fileInfo;

		if(dAssetBundleFileInfo.TryGetValue(assetBundleFileName, out fileInfo))
		{
			return fileInfo.load(fileName, directoryName);
		}
		return null;
	}

	public void write()
	{
		BinWriter io = File.OpenWriteResource(tableFileName);

		if(io != null)
		{
			write(io);
			io.release();
		}
	}


	void write(BinWriter io)
	{
		byte version_file = 0;
		io.write(version_file);
	
		short vAssetFileNameCount =(short) dAssetBundleFileInfo.Count; 
		io.write(vAssetFileNameCount);
		foreach(KeyValuePair<string, AssetBundleFileInfo> kv in dAssetBundleFileInfo)
		{
			kv.Value.write(io);
		}
	}

	public void read()
	{
		BinReader io = File.OpenReadResource(tableFileName);
		if(io != null)
		{
			read(io);
			io.release();
		}
	}


	void read(BinReader io)
	{
		byte version_file = 0;
		io.read(out version_file);

		short vAssetFileNameCount = (short)dAssetBundleFileInfo.Count; 
		io.read(out vAssetFileNameCount);

		// Existing entries are replaced by the table's contents. A duplicate name in the table
		// makes Add throw.
		dAssetBundleFileInfo.Clear();
		for(; vAssetFileNameCount > 0; vAssetFileNameCount--)
		{
			AssetBundleFileInfo abfi = new AssetBundleFileInfo(io);
			dAssetBundleFileInfo.Add(abfi.assetBundleFileName, abfi);
		}
	}
}
