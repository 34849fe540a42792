/*
 * Holds the game's player settings and reads and writes them as a versioned binary file named
 * game.cfg. Besides its own fields, write and read also save and restore static tuning values on
 * AniObj, StageActObj, TimeInfo and the sound classes, so loading a config changes those globals
 * directly. read starts from the system language, then reads each field only if the stored version
 * is high enough, so any field newer than the file keeps its current value. write always emits the
 * current version, so the field order in write and read must stay identical.
 */
using UnityEngine;
using Talribex.IO;
using Talribex.Ani;
using Talribex.Time;
using Talribex.SideScroller;
using Night;
using Talribex.Editor;
using Talribex.Text;
using Talribex.Geometry;

namespace Talribex.SideScroller
{
    public class GameConfig
    {
		public GameConfig()
		{
			// theOne points at the most recently constructed instance; every new GameConfig
			// replaces it.
			theOne = this;
			getSystemLanguage();
		}
		public static GameConfig	theOne;

		public enum GRAPHIC_QUALITY
		{
			LOW, NORMAL
		};

		public	enum BLOOM
		{
			NULL, CHEAP, COMPLEX, COUNT,
		};

		public	enum CAMERA
		{
			CENTER,
			RANGE,
			RANGE_FRONT,
			AUTO,
			COUNT,
		};
		
		public string initStage = "FT00reD";
		public GRAPHIC_QUALITY _graphicQuality = GRAPHIC_QUALITY.NORMAL;
		public BLOOM bloom = BLOOM.COMPLEX;
		public bool _bBloom = true;
		public bool bColorAmply = true;
		public bool bLightMask = true;
		public bool _bStageParticle = true;
		public bool bGrassLeaves = true;

		public bool bCameraFollowGround = true;

		public Language	language;
		
		public bool bShakeScreen;
		public bool _bAutoCamera;
		public CAMERA camera;
		public bool bVerticleSync = false;
		public bool bTutorialSkill = true;
		public bool bTutorialForge = true;
		public bool bTutorialEnchant = true;
		public bool bDisableTutorial = false;
		public bool bEnemyHP;
		public bool bFullScreen = true;

		public int resolutionX= 1920;
		public int resolutionY = 1080 ;
		public int resolutionHZ = 60 ;

		public static string[]	vLanguageText = {
			"繁體中文", "英文", "日文", "韓文", "巴西葡萄牙文", "德文",
			"俄文" ,"簡體中文" ,
		};

		public	void	preLanguage() 
		{
			// Steps back one language; going below the first value wraps to SIMP_CHINESE.
			language = (Language)((int)language - 1);
			if ((int)language < 0)
				language = Language.SIMP_CHINESE;
		}

		public void nextLanguage() 
		{
			// Steps forward one language; reaching COUNT wraps back to TRAD_CHINESE.
			language = (Language)((int)language + 1);
			if ((int)language >= (int)Language.COUNT)
				language = Language.TRAD_CHINESE;
		}

		public	void	switchBloom() 
		{
			// Cycles NULL, CHEAP, COMPLEX, then back to NULL once COUNT is reached.
			bloom = (BLOOM)((int)bloom + 1);
			if ((int)bloom >= (int)BLOOM.COUNT)
				bloom = BLOOM.NULL;
		}
		public	void	toggleBloom() 
		{
			// Toggles only between CHEAP and NULL; from COMPLEX it goes to CHEAP, not NULL.
			if (bloom == BLOOM.CHEAP)
				bloom = BLOOM.NULL;
			else
				bloom = BLOOM.CHEAP;
		}

		Language	getSystemLanguage() 
		{
			// Maps the Unity system language to a Language value; generic Chinese counts as
			// traditional, and any language not listed here, Korean included, falls back to
			// ENGLISH.
			if (Application.systemLanguage == SystemLanguage.English)
				return Language.ENGLISH;
			else if (Application.systemLanguage == SystemLanguage.Chinese)
				return Language.TRAD_CHINESE;
			else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
				return Language.TRAD_CHINESE;
			else if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
				return Language.SIMP_CHINESE;
			else if (Application.systemLanguage == SystemLanguage.Japanese)
				return Language.JAPAN;
			else if (Application.systemLanguage == SystemLanguage.German)
				return Language.GERMAN;
			else if (Application.systemLanguage == SystemLanguage.Russian)
				return Language.RUSSIAN;
			else if (Application.systemLanguage == SystemLanguage.Portuguese)
				return Language.BRAZIL_PORTUGUESE;
			else
				return Language.ENGLISH;
			
		}
		
		public	void	write() 
		{
			// Any exception in the block is caught and only logged, so callers get no signal that
			// saving failed.
			try 
			{
				BinWriter io= File.OpenWriteSave("game.cfg");
				// When a field is appended, bump this and gate the new read on the same number;
				// read checks each field against the version it first appeared in.
				short ver = 25;
				io.write(ver);
				io.write((short)language);
				io.write(initStage);
				io.write(AniObj.SHAKE_DIFF);
				io.write(AniObj.SHAKE_REDUCE);
				io.write(AniObj.SHAKE_TIME);
				io.write(StageActObj._MAX_HIT_PAUSE_TIME);
				io.write(TimeInfo.globalSlowSpeed);
				io.write(StageActObj.fightBackSlowTime);
				// Placeholder float that keeps later fields at their offsets; read consumes and
				// discards it for version 6 and up.
				io.write(0.0f); // obsolete
				io.write(StageActObj.bNeedFightSlowA);
				io.write(StageActObj._bNeedFightSlowB);
				io.write(StageActObj.zoomScale);
				io.write(StageActObj.zoomTime);
				io.write(StageActObj.keepZoomTime);
				io.write((byte)_graphicQuality);
				io.write(_bBloom);
				io.write(bColorAmply);
				io.write(bLightMask);
				io.write(_bStageParticle);
				io.write(bGrassLeaves);
				
				io.write(_bAutoCamera);
				io.write((byte)camera);
				io.write(bCameraFollowGround);
				
				io.write((byte)bloom);
				io.write(bVerticleSync);
				io.write(Sound.MusicMan.MUSIC_VOLUME_RATE);
				io.write(Sound.SoundClipR.SOUND_VOLUME_RATE);
				io.write(bShakeScreen);
				io.write(bTutorialSkill);
				io.write(bTutorialForge);
				io.write(bTutorialEnchant);
				io.write(bDisableTutorial);
				io.write(bEnemyHP);
				io.write(bFullScreen);
				io.write(resolutionX);
				io.write(resolutionY);
				io.write(resolutionHZ);
				io.release();
			}
			catch { Debug.Log("write game config fail"); }
			
		}

		public	bool	read() 
		{
			// The system language is the fallback and survives only when there is no file, since a
			// successful open overwrites it with the stored value.
			language = getSystemLanguage();
			
			// Read errors are logged and reported as false; fields read before the failure keep
			// their new values.
			try
			{
				BinReader io = File.OpenReadSave("game.cfg");
				// A null reader means no saved file; read then still returns true with the current
				// defaults.
				if (io != null)
				{
					short ver = io.readShort();
					language = (Language)io.readShort();
					// Each ver check reads the fields first written in that version; e.g. a
					// version-12 file stops after camera, so bCameraFollowGround and every later
					// field keep their current values. Versions 17 and 19 add nothing here.
					if (ver >= 2)
						initStage = io.readString();
					if (ver >= 3)
					{
						AniObj.SHAKE_DIFF = io.readFloat();
						AniObj.SHAKE_REDUCE = io.readFloat();
						AniObj.SHAKE_TIME = io.readFloat();
					}
					if (ver >= 4)
						StageActObj._MAX_HIT_PAUSE_TIME = io.readFloat();
					if (ver >= 5)
						TimeInfo.globalSlowSpeed = io.readFloat();
					if (ver >= 6)
					{
						StageActObj.fightBackSlowTime = io.readFloat();
						io.readFloat();
					}
					if (ver >= 7)
					{
						StageActObj.bNeedFightSlowA = io.readBool();
						StageActObj._bNeedFightSlowB = io.readBool();
						StageActObj.zoomScale = io.readFloat();
						StageActObj.zoomTime = io.readFloat();
					}
					if (ver >= 8)
						StageActObj.keepZoomTime = io.readFloat();
					if (ver >= 9)
						_graphicQuality = (GRAPHIC_QUALITY)io.readByte();
					if (ver >= 10)
					{
						_bBloom = io.readBool();
						bColorAmply = io.readBool();
						bLightMask = io.readBool();
						_bStageParticle = io.readBool();
						bGrassLeaves = io.readBool();
					}
					if (ver >= 11)
						_bAutoCamera = io.readBool();
					if (ver >= 12)
						camera = (CAMERA)io.readByte();
					if (ver >= 13)
						bCameraFollowGround = io.readBool();
					if (ver >= 14)
						bloom = (BLOOM)io.readByte();
					if (ver >= 15)
						bVerticleSync = io.readBool();
					// vSync is pushed to QualitySettings on every successful open, including files
					// older than version 15, where bVerticleSync keeps its current value.
					if (bVerticleSync)
						QualitySettings.vSyncCount = 1;
					else
						QualitySettings.vSyncCount = 0;

					if (ver >= 16)
					{
						Sound.MusicMan.MUSIC_VOLUME_RATE = io.readFloat();
						Sound.SoundClipR.SOUND_VOLUME_RATE = io.readFloat();
					}
					if (ver >= 18)
						bShakeScreen = io.readBool();
					if (ver >= 20)
					{
						io.read(out bTutorialSkill);
						io.read(out bTutorialForge);
						io.read(out bTutorialEnchant);
					}
					if (ver >= 21)
					{
						io.read(out bDisableTutorial);
					}
					if (ver >= 22)
					{
						io.read(out bEnemyHP);
					}
					if (ver >= 23)
					{
						io.read(out bFullScreen);
					}
					if (ver >= 24)
					{
						io.read(out resolutionX);
						io.read(out resolutionY);
					}
					if (ver >= 25)
					{
						io.read(out resolutionHZ);
					}
					// A zero width or height resets the whole display mode to windowed 1920x1080
					// at 60 Hz.
					if(resolutionX==0||resolutionY==0)
					{
						resolutionX = 1920;
						resolutionY = 1080;
						bFullScreen = false;
						resolutionHZ = 60;

					}
					io.release();
				}
				return true;
			}
			catch { Debug.Log("read game config fail"); return false; }
		}
    }
}
