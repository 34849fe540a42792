/*
 * Keeps one shared instance, theOne, that holds an AssetBundle slot and a load-done flag for each
 * BANK, indexed by the enum's integer value. InitMiniAssetBundle clears every flag, calls
 * MainCom's initFullAsync and then loads the vInitBank bundles synchronously. The
 * initFullAsyncBegin coroutine loads a list of banks one after another and fills slots as each
 * request finishes, while isLoadAllAsync polls the flags. The loadPrefab, loadSprite and
 * loadAudioClip overloads look an asset up by the last segment of its path, or call Resources.Load
 * with the full path when ResourceType is RESOURCE_DIR. The static bLog flag is shared by all
 * loaders and controls whether a miss logs a warning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Talribex;
using Talribex.IO;
using Talribex.Light;

public class AssetPrefabMan {
	public enum PLATFORM {
		WINDOWS = 0,
		MAC,
		LINUX,
		SWITCH,
		XBOX,
		PS4,
	}

	/// <summary>
	/// Appended straight after the lowercased bank name with no separator, so any dot it needs must
	/// be part of this value.
	/// </summary>
	public static string ASSET_FILE_EXT_NAME = "";

	public enum BANK {
		UI_MINI = 0,			// 必须要在游戏一开始载入完的包 ( UI 文件夹)
		SOUND_MINI,				// 必须要在游戏一开始载入完的包 ( Sound 文件夹)
		MUSIC_MINI,				// 必须要在游戏一开始载入完的包 ( Music 文件夹)
		SOUND_FULL,				// 非必须的包 ( 玩家但打击时发出的音效 )
		EFFECT,					// 非必须的包
		MUSIC_FULL,				// 非必须的包
		UI_FULL,
		ITEMICON,		// 包含圖片的道具圖示
		OBJ,			// 所有道具預製檔
		CHAR_EFFECT,	// 人物法術特效
		EQUIPMENTS,

		/// <summary>
		/// COUNT sizes vAssetBundle and vbLoadEnd, so a new bank must be added above it or it gets
		/// no slot.
		/// </summary>
		COUNT,					// AB包個數
	}

	public static BANK[] vInitBank = {			// 一開始要載入完的AB包，不然遊戲會直接當案
		BANK.UI_MINI,
		BANK.SOUND_MINI,
		BANK.MUSIC_MINI,
	};

	/// <summary>
	/// Handed out by GetAsyncBank for the coroutine load.
	/// </summary>
	public static BANK[] vAsyncBank = {			// 初始化期間要載的AB包
		BANK.SOUND_FULL,
		BANK.EFFECT,
		BANK.MUSIC_FULL,
		BANK.UI_FULL,
		BANK.ITEMICON,
		BANK.OBJ,
		BANK.CHAR_EFFECT,
		BANK.EQUIPMENTS,
	};

	/// <summary>
	/// Banks listed here are passed over by initFullAsyncBegin and ignored by isLoadAllAsync, so
	/// they never hold up load completion.
	/// </summary>
	public static BANK[] vSkipLoadBank = {		// 跳過載入的包
	};

	public enum RESOURCE_TYPE {
		ASSET_BUNDLE = 0,
		RESOURCE_DIR,
	};

	/// <summary>
	/// Indexed by RESOURCE_TYPE value, so its order must match that enum.
	/// </summary>
	public static string[] vResourceTypeName = { "ASSET_BUNDLE", "RESOURCE_DIR" };

	/// <summary>
	/// Checked by every loader: ASSET_BUNDLE reads from the bank slots, RESOURCE_DIR goes to
	/// Resources.Load with the full path.
	/// </summary>
	public static RESOURCE_TYPE ResourceType = RESOURCE_TYPE.ASSET_BUNDLE;

	/// <summary>
	/// Created during type initialization, so the character bundle group exists before any static
	/// member is used.
	/// </summary>
	public static AssetPrefabMan theOne = new AssetPrefabMan ();

	public AssetPrefabMan() {
		characterAssetBundleGroup = new AssetBundleGroupCharacter("Character");
	}

	private AssetBundleGroupCharacter characterAssetBundleGroup;
	private AssetBundle[] vAssetBundle = new AssetBundle[(int)AssetPrefabMan.BANK.COUNT];
	/// <summary>
	/// Set true when a bank's load finishes and read by isLoadAllAsync.
	/// </summary>
	private bool[] vbLoadEnd = new bool[(int)AssetPrefabMan.BANK.COUNT];

	/// <summary>
	/// Shared by loadPrefab and _loadPrefab: when false a miss is not logged. The multi-bank
	/// loadPrefab lowers it temporarily and always sets it back to true.
	/// </summary>
	static private bool bLog = true;

	/// <summary>
	/// When set, loadAudioClip returns null before touching any bundle.
	/// </summary>
	static public bool bNoSound = false;

	//---------------------------
	static public BANK[] GetAsyncBank() {
		return vAsyncBank;
	}

	// 取得Bundle的路徑
	static public string GetAssetBundlePathByOS( PLATFORM platform )
	{
		string szAssetBundlePath = null;

		if( platform == PLATFORM.WINDOWS )
		{
			szAssetBundlePath = Application.streamingAssetsPath + "/PC";
		}
		else if( platform == PLATFORM.MAC )
		{
			szAssetBundlePath = Application.streamingAssetsPath + "/MAC";
		}
		else if( platform == PLATFORM.LINUX )
		{
			szAssetBundlePath = Application.streamingAssetsPath + "/Linux";
		}
		else if( platform == PLATFORM.XBOX)
		{
			szAssetBundlePath = Application.streamingAssetsPath + "/XBox";
		}
		else if( platform == PLATFORM.PS4)
		{
			szAssetBundlePath = Application.streamingAssetsPath + "/PS4";
		}
		else
		{
			szAssetBundlePath = Application.streamingAssetsPath + "/Switch";
		}

		return szAssetBundlePath;
	}

	// 取得Bundle的路徑
	static public string GetAssetBundlePath()
	{
		// Always resolves the Windows folder, whatever platform is running.
		return GetAssetBundlePathByOS(PLATFORM.WINDOWS);
	}

	static public string GetAssetFilePath( string fileName ) {
		// For example, bank UI_MINI gives streamingAssetsPath + "/PC/ui_mini" followed by
		// ASSET_FILE_EXT_NAME.
		return GetAssetBundlePath () + "/" + fileName.ToLower() +ASSET_FILE_EXT_NAME;
	}

	static private string GetAssetFilePathName( AssetPrefabMan.BANK bank ) {
		return GetAssetFilePath (bank.ToString ());
	}

	static private AssetBundle LoadAssetBundle( BANK bank ) {
		// Synchronous load that blocks until the file is read.
		return AssetBundle.LoadFromFile (GetAssetFilePath (bank.ToString ()));
	}

	/// <summary>
	/// Coroutine that yields each request so the caller waits for it, which makes the banks load in
	/// sequence, not in parallel. Results go into theOne's arrays, and the flag is set once the
	/// request finishes, whatever assetBundle it produced.
	/// </summary>
	public IEnumerator< AssetBundleCreateRequest > initFullAsyncBegin(AssetPrefabMan.BANK[] vBank ) {
		string filePathName;
		for( int i = 0 ; i < vBank.Length ; i ++ ) {
			BANK bank = vBank[ i ];
			if( isSkipLoadBank(bank) ) {
				continue;
			}
			filePathName = AssetPrefabMan.GetAssetFilePathName( bank );
			AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync( filePathName );
			yield return request;
			AssetPrefabMan.theOne.vAssetBundle[ ( int )bank ] = request.assetBundle;
			AssetPrefabMan.theOne.vbLoadEnd[ ( int )bank ] = true;
		}
	}

	static public AssetBundle GetAssetBundle( BANK bank ) {
		return theOne.vAssetBundle [(int)bank];
	}

	/// <summary>
	/// Clears every flag first, so isLoadAllAsync reports false until the banks are marked again.
	/// In RESOURCE_DIR mode the flags stay false, but isLoadAllAsync does not check them in that
	/// mode.
	/// </summary>
	static public void InitMiniAssetBundle() {
		for( int i = 0 ; i < theOne.vbLoadEnd.Length ; i ++ ) {
			theOne.vbLoadEnd[ i ] = false;
		}

		if( AssetPrefabMan.ResourceType == AssetPrefabMan.RESOURCE_TYPE.ASSET_BUNDLE ) {
			if( MainCom.theOne != null ) {
				MainCom.theOne.initFullAsync();
			}
			// Loaded after MainCom.initFullAsync is called and marked done at once, because the
			// load is blocking.
			for( int i = 0 ; i < vInitBank.Length ; i ++ ) {
				BANK bank = vInitBank[ i ];
				int index = ( int )bank;
				theOne.vAssetBundle[ index ] = LoadAssetBundle( bank );
				theOne.vbLoadEnd[index] = true;
			}
		}
	}

	 static public bool isSkipLoadBank( BANK bank ) {
		 for( int i = 0 ; i < vSkipLoadBank.Length ; i ++ ) {
			 if( bank == vSkipLoadBank[ i ] ) {
				 return true;
			 }
		 }
		 return false;
	 }

	 /// <summary>
	 /// Scans all COUNT slots, init and async banks alike, so it returns true only when every bank
	 /// not in vSkipLoadBank has its flag set. In RESOURCE_DIR mode it returns true straight away.
	 /// </summary>
	 static public bool isLoadAllAsync() {
		if( AssetPrefabMan.ResourceType == AssetPrefabMan.RESOURCE_TYPE.ASSET_BUNDLE ) {
			for( int i = 0 ; i < theOne.vAssetBundle.Length ; i ++ ) {
				if( isSkipLoadBank( ( AssetPrefabMan.BANK )i ) == true ) {
					continue;
				}

				if( theOne.vbLoadEnd[i] == false ) {
					return false;
				}
			}
		}
		return true;
	}

	static public void ReleaseUnsedAsset() {
		theOne.characterAssetBundleGroup.release();
		// The character group is released before Unity is asked to unload unused assets.
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Chooses the bank from the first path segment, lowercased, and uses the last segment as the
	/// asset name. It splits on '/' and tries '\\' only when no '/' is present. For example,
	/// "UI/UI_FULL/Button" gives prefix "ui", next segment "ui_full" and name "Button", so the
	/// UI_FULL bank is used. An unknown prefix, or "ui" without ui_mini or ui_full, returns null
	/// without logging.
	/// </summary>
	static public Object loadPrefab( string fullPathName ) {
		if( fullPathName == "" ) {
			return null;
		}
		if( fullPathName == null ) {
			return null;
		}

		if( AssetPrefabMan.ResourceType == AssetPrefabMan.RESOURCE_TYPE.RESOURCE_DIR ) {
			return Resources.Load( fullPathName );
		}

		string[] vName = fullPathName.Split( '/' );
		if( vName.Length == 1 ) {
			vName = fullPathName.Split( '\\' );
		}
		string prefixName = vName [0].ToLower();
		string fileName = vName[ vName.Length - 1 ];
		if( prefixName == "ui" ) {
			if( vName.Length <= 1 ) {
				return null;
			}
			string nextName = vName[ 1 ].ToLower( );
			if( nextName == "ui_mini" ) {
				return _loadPrefab( BANK.UI_MINI, fullPathName, fileName );
			} else if( nextName == "ui_full" ) {
				return _loadPrefab( BANK.UI_FULL, fullPathName, fileName );
			}
		} else if( prefixName == "sound_mini" ) {
			return _loadPrefab( BANK.SOUND_MINI, fullPathName, fileName );
		} else if( prefixName == "music_mini" ) {
			return _loadPrefab( BANK.MUSIC_MINI, fullPathName, fileName );
		} else if( prefixName == "sound_full" ) {
			// A sound_full path returns null here.
			return null;
		} else if( prefixName == "effect" ) {
			return _loadPrefab( BANK.EFFECT, fullPathName, fileName );
		} else if( prefixName == "music_full" ) {
			return _loadPrefab( BANK.MUSIC_FULL, fullPathName, fileName );
		} else if( prefixName == "itemicon" ) {
			return _loadPrefab( BANK.ITEMICON, fullPathName, fileName );
		} else if( prefixName == "obj" ) {
			return _loadPrefab( BANK.OBJ, fullPathName, fileName );
		} else if( prefixName == "character" ) {
			// Counts '/' across the whole path. "Character/Hero/Fire" reaches two and loads from
			// CHAR_EFFECT, while "Character/Hero" has one and goes to the character bundle group.
			// A backslash-only path counts zero, so it always goes to the group.
			int pathCount = 0;
			for (int i = 0; i < fullPathName.Length; i ++) {
				if (fullPathName [ i ] == '/') {
					++ pathCount;
					if( pathCount >= 2 ) {
						return _loadPrefab( BANK.CHAR_EFFECT, fullPathName, fileName );
					}
				}
			}
			return theOne.characterAssetBundleGroup.load (fullPathName, fileName);
		} else if( prefixName == "equipments" ) {
			return _loadPrefab( BANK.EQUIPMENTS, fullPathName, fileName );
		}

		return null;
	}

	/// <summary>
	/// Tries each bank in order and stops at the first hit. bLog is true only on the last attempt,
	/// so earlier misses stay silent. With an empty vBank, retObj stays null and the warning below
	/// fires.
	/// </summary>
	static public Object loadPrefab( BANK[] vBank, string fullPathName ) {
		if( fullPathName == "" ) {
			return null;
		}
		if( fullPathName == null ) {
			return null;
		}

		bLog = true;
		Object retObj = null;
		if( AssetPrefabMan.ResourceType == AssetPrefabMan.RESOURCE_TYPE.ASSET_BUNDLE ) {
			for( int i = 0 ; i < vBank.Length ; i ++ ) {
				bLog = (i == ( vBank.Length - 1 ));
				retObj = loadPrefab( vBank[i], fullPathName );
				if( retObj != null ) {
					break;
				}
			}
		}
		bLog = true;

		if( retObj == null ) {
			if( AssetPrefabMan.ResourceType == AssetPrefabMan.RESOURCE_TYPE.RESOURCE_DIR ) {
				retObj = Resources.Load( fullPathName );
			}
			if( bLog ) {
				if( retObj == null ) {
					Def.LOG_WARNING( "Error: can not find = " + fullPathName );
				}
			}
		}

		return retObj;
	}

	/// <summary>
	/// Splits on '/' only and loads the last segment. A path ending in '/' gives an empty name, so
	/// nothing is loaded from the bundle.
	/// </summary>
	static public Object loadPrefab( BANK bank, string fullPathName ) {
		if( fullPathName == "" ) {
			return null;
		}
		if( fullPathName == null ) {
			return null;
		}

		Object retObj = null;

		if( AssetPrefabMan.ResourceType == AssetPrefabMan.RESOURCE_TYPE.ASSET_BUNDLE ) {
			if( theOne.vAssetBundle[ (int)bank ] != null ) {
				string[] vName = fullPathName.Split( '/' );
				if( vName.Length > 0 ) {
					string fileName = vName[ vName.Length - 1 ];
					if( fileName != "" ) {
						retObj = theOne.vAssetBundle[ (int)bank ].LoadAsset<Object> (fileName);
					}
				}
			}
		}

		if( retObj == null ) {
			if( AssetPrefabMan.ResourceType == AssetPrefabMan.RESOURCE_TYPE.RESOURCE_DIR ) {
				retObj = Resources.Load( fullPathName );
			}
			if( bLog ) {
				if( retObj == null ) {
					Def.LOG_WARNING( "Error: can not find = " + fullPathName );
				}
			}
		}

		return retObj;
	}

	/// <summary>
	/// Takes a name that has already been split off; fullPathName is used only for the Resources
	/// fallback and the warning.
	/// </summary>
	static private Object _loadPrefab( BANK bank, string fullPathName, string fileName ) {
		if( fileName == "" ) {
			return null;
		}
		if( fileName == null ) {
			return null;
		}

		Object retObj = null;

		if( AssetPrefabMan.ResourceType == AssetPrefabMan.RESOURCE_TYPE.ASSET_BUNDLE ) {
			if( theOne.vAssetBundle[ (int)bank ] != null ) {
				retObj = theOne.vAssetBundle[ (int)bank ].LoadAsset<Object> (fileName);
			}
		}

		if( retObj == null ) {
			if( AssetPrefabMan.ResourceType == AssetPrefabMan.RESOURCE_TYPE.RESOURCE_DIR ) {
				retObj = Resources.Load( fullPathName );
			}
			if( bLog ) {
				if( retObj == null ) {
					Def.LOG_WARNING( "Error: can not find = " + fullPathName );
				}
			}
		}
		return retObj;
	}

	/// <summary>
	/// This miss warning ignores bLog, so it always logs when the bank is loaded but lacks the
	/// sprite.
	/// </summary>
	static public Sprite loadSprite( BANK bank, string fullPathName ) {
		if( fullPathName == "" ) {
			return null;
		}
		if( fullPathName == null ) {
			return null;
		}

		Sprite retSprite = null;

		if( AssetPrefabMan.ResourceType == AssetPrefabMan.RESOURCE_TYPE.ASSET_BUNDLE ) {
			if( theOne.vAssetBundle[ (int)bank ] != null ) {
				string[] vName = fullPathName.Split( '/' );
				if( vName.Length > 0 ) {
					string fileName = vName[ vName.Length - 1 ];
					if( fileName != "" ) {
						retSprite = theOne.vAssetBundle[ (int)bank ].LoadAsset<Sprite> (fileName);
						if( retSprite == null ) {
							Def.LOG_WARNING( "Error: can not find = " + fullPathName );
						}
					}
				}
			}
		}

		if( retSprite == null ) {
			if( AssetPrefabMan.ResourceType == AssetPrefabMan.RESOURCE_TYPE.RESOURCE_DIR ) {
				retSprite = Resources.Load< Sprite >( fullPathName );
			}
		}

		return retSprite;
	}

	/// <summary>
	/// Loads by the given fileName; fullPathName serves only the Resources fallback and the warning
	/// text.
	/// </summary>
	static public Sprite loadSprite( BANK bank, string fullPathName, string fileName ) {
		if( fullPathName == "" ) {
			return null;
		}
		if( fullPathName == null ) {
			return null;
		}
		if( fileName == null ) {
			return null;
		}
		if( fileName == "" ) {
			return null;
		}

		Sprite retSprite = null;

		if( AssetPrefabMan.ResourceType == AssetPrefabMan.RESOURCE_TYPE.ASSET_BUNDLE ) {
			if( ( theOne.vAssetBundle[ (int)bank ] != null ) && ( fileName != "" ) ) {
				retSprite = theOne.vAssetBundle[ (int)bank ].LoadAsset<Sprite> (fileName);
				if( retSprite == null ) {
					Def.LOG_WARNING( "Error: can not find = " + fullPathName );
				}
			}
		}

		if( retSprite == null ) {
			if( AssetPrefabMan.ResourceType == AssetPrefabMan.RESOURCE_TYPE.RESOURCE_DIR ) {
				retSprite = Resources.Load< Sprite >( fullPathName );
			}
		}

		return retSprite;
	}

	/// <summary>
	/// Returns the first clip found, in bank order. An empty array returns null.
	/// </summary>
	static public AudioClip loadAudioClip( BANK[] vBank, string fullPathName ) {
		for( int i = 0 ; i < vBank.Length ; i ++ ) {
			AudioClip audioClip = loadAudioClip( vBank[i], fullPathName );
			if( audioClip != null ) {
				return audioClip;
			}
		}
		return null;
	}

	static public AudioClip loadAudioClip( BANK bank, string fullPathName ) {
		if (bNoSound) {
			return null;
		}
		if( fullPathName == "" ) {
			return null;
		}
		if( fullPathName == null ) {
			return null;
		}

		AudioClip retAudioClip = null;

		if( AssetPrefabMan.ResourceType == AssetPrefabMan.RESOURCE_TYPE.ASSET_BUNDLE ) {
			if( theOne.vAssetBundle[ (int)bank ] != null ) {
				// Backslashes are turned into '/' before splitting, so either separator yields the
				// file name.
				string[] vName = fullPathName.Replace( '\\', '/' ).Split( '/' );
				if( vName.Length > 0 ) {
					string fileName = vName[ vName.Length - 1 ];
					if( fileName != "" ) {
						retAudioClip = theOne.vAssetBundle[ (int)bank ].LoadAsset<AudioClip> (fileName);
						if( retAudioClip == null ) {
							Def.LOG_WARNING( "Error: can not find = " + fullPathName );
						}
					}
				}
			}
		}

		if( retAudioClip == null ) {
			if( AssetPrefabMan.ResourceType == AssetPrefabMan.RESOURCE_TYPE.RESOURCE_DIR ) {
				retAudioClip = Resources.Load<AudioClip>( fullPathName );
			}
		}

		return retAudioClip;
	}

	static public AudioClip loadAudioClip( string fullPathName ) {
		// SOUND_FULL is tried before SOUND_MINI. A miss there logs a warning if that bank is
		// loaded, even when SOUND_MINI then finds the clip.
		AudioClip retAudioClip = loadAudioClip( BANK.SOUND_FULL, fullPathName );
		if( retAudioClip != null ) {
			return retAudioClip;
		}
		return loadAudioClip( BANK.SOUND_MINI, fullPathName );
	}


}
