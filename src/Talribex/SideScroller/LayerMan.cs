/*
 * Loads one stage's layer prefab and instantiates it as goGroup. The prefab comes from the asset
 * bundle's "layer" asset, or else from Resources at Stage/<id>/layer. read caches the component
 * arrays the stage needs: move block chains, gates, water surfaces, destructibles and disaster
 * effects. It also wraps each AudioSource in a pooled AudioControl so volumes follow the system
 * setting. Each frame, work advances the blocks and gates and shifts the main animation group by
 * the shake offset. The lookup and break methods search the cached arrays or goGroup's active
 * children. release destroys the instance, and read always calls release first.
 */
using System;
using System.Collections.Generic;
using Talribex;
using Talribex.Geometry;
using Talribex.Time;
using Night;
using Talribex.Editor;
using Talribex.Sound;

namespace Talribex.SideScroller {
////CLASS LayerMan : =============================================================
public class LayerMan {

////PUBLIC: ---------------------------------------------------------
	#region
	private string getPrefabPath(string stageID) {
		return "Stage/" + stageID;
	}
	public string getPrefabPathFileName(string stageID) {
		return "Stage/" + stageID + "/" + "layer";
	}

	public void changeMaterial(UnityEngine.Material mtr) {
		// GetComponentsInChildren without includeInactive skips inactive objects, so only active
		// sprites get the new material. The lookups below follow the same rule.
		UnityEngine.SpriteRenderer[] vSprite = goGroup.GetComponentsInChildren<UnityEngine.SpriteRenderer>();
		foreach(UnityEngine.SpriteRenderer sprite in vSprite) {
			sprite.material = mtr;
		}
	}
	#endregion
	
	#region
	/// <summary>
	/// This is a static scratch list shared by every instance. It is cleared before each fill, so
	/// results are only valid until the next call.
	/// </summary>
	private static List<PlatformDisp> vPD = new List<PlatformDisp>();
	
	public static void UpdatePlatformDisplay(UnityEngine.GameObject go) {
		vPD.Clear();
		UnityUtility.findPlatformDisp_Force(go, vPD);
		for(int i = 0; i < vPD.Count; ++i) {
			vPD[i].updatePlatformDisplay();
		}
	}
	
	public void updatePlatformDisplay(int usePlatform) {
		vPD.Clear();
		UnityUtility.findPlatformDisp_Force(goGroup, vPD);
		for(int i = 0; i < vPD.Count; ++i) {
			vPD[i].updatePlatformDisplay(usePlatform);
		}
	}
	
	public void updatePlatformDisplay() {
		UpdatePlatformDisplay(goGroup);
	}
	
	/// <summary>
	/// The first chain that reports a block for the floor wins. The method returns null before any
	/// read.
	/// </summary>
	public MoveBlock findMoveBlock(Talribex.Physic.Floor floor) {
		if(vMoveBlockChain == null) return null;
		for(int i = 0; i < vMoveBlockChain.Length; ++i) {
			MoveBlock mb = vMoveBlockChain[i].findPlatform(floor);
			if(mb != null) {
				return mb;
			}
		}
		return null;
	}
	#endregion
		
	#region
	public GateBlock getGateBlock(string name) {
		GateBlock[] vGateBlock = goGroup.GetComponentsInChildren<GateBlock>();
		foreach(GateBlock gb in vGateBlock) {
			// Names are compared exactly, and the first match is returned.
			if(gb.uniqueName == name) {
				return gb;
			}
		}
		return null;
	}

	public AniDoor getAniDoor(string name) {
		AniDoor[] vAniDoor = goGroup.GetComponentsInChildren<AniDoor>();
		foreach(AniDoor ad in vAniDoor) {
			if(ad.uniqueName == name) {
				return ad;
			}
		}
		return null;
	}

	public AniLever getAniLever(string name) {
		AniLever[] vAniLever = goGroup.GetComponentsInChildren<AniLever>();
		foreach(AniLever ad in vAniLever) {
			if(ad.uniqueName == name) {
				return ad;
			}
		}
		return null;
	}
	#endregion

	#region
	/// <summary>
	/// ExtFallPhysicMan runs even when no stage is loaded. A non-null goGroup means read has run
	/// and filled vMoveBlockChain.
	/// </summary>
	public void work(TimeInfo info, Point shakeOffset) {
		MoveBlock.DoExplodeEffect(info.timePass);
		if(bBackward) {
			time -= info.timePass;
		}
		else {
			time += info.timePass;
		}

		Night.ExtFallPhysicMan.theOne.work(info.timePass, GrassMan.theOne.vTouch);

		if(goGroup != null) {
			// The shake offset replaces the x and y of AniObjRec.goMainGroup, not of goGroup. The
			// z value is taken from goGroup.
			UnityEngine.Vector3 pos = new UnityEngine.Vector3(shakeOffset.x, shakeOffset.y, goGroup.transform.position.z);
			for(int i = 0; i < vMoveBlockChain.Length; ++i) {
				vMoveBlockChain[i].work(info.timePass);
			}
			if(vGateBlock != null) {
				for(int i = 0; i < vGateBlock.Length; ++i) {
					vGateBlock[i].work(info.timePass);
				}
			}
			Night.AniObjRec.goMainGroup.transform.position = pos;
		}
	}
	public void show(bool b) {
		if(goGroup != null) {
			goGroup.SetActive(b);
		}
	}
	#endregion

	#region
	// private
	private string stageID = "";
	private UnityEngine.GameObject goGroup;
	private float time;
	private bool bBackward;
	private List<AudioControl> vAudioControl = new List<AudioControl>();
	private List<UnityEngine.GameObject> vDisasterGO = new List<UnityEngine.GameObject>();
	private List<UnityEngine.GameObject> vDuplicateGO = new List<UnityEngine.GameObject>();
	
	private static List<UnityEngine.AudioSource> vAS = new List<UnityEngine.AudioSource>();

	private Destructive[] vDestructive;
	private MoveBlockChain[] vMoveBlockChain;
	private GateBlock[] vGateBlock;

	private WaterSurfaceCom[] vWaterSurfaceCom;

	public void startAniReverse() { bBackward = true; }
	public void startAniForward() { bBackward = false; }

	#endregion

	#region Load & Write & Release
	public void stopAllLocalSound() {
		if(goGroup != null) {
			// LocalSound
			LocalSound[] vLS = goGroup.GetComponentsInChildren<LocalSound>();
			foreach(LocalSound ls in vLS) {
				ls.stop();
			}

			// AudioSource
			UnityEngine.AudioSource[] vAS = goGroup.GetComponentsInChildren<UnityEngine.AudioSource>();
			foreach(UnityEngine.AudioSource ass in vAS) {
				ass.Stop();
			}

			// Sounds under the explosion object are stopped as well. That object lives outside
			// goGroup, and "(Clone)" is the suffix Unity gives instantiated objects.
			UnityEngine.GameObject goMainExplode = UnityEngine.GameObject.Find("MAIN_explode(Clone)");
			if(goMainExplode != null) {
				vAS = goMainExplode.GetComponentsInChildren<UnityEngine.AudioSource>();
				foreach(UnityEngine.AudioSource ass in vAS) {
					ass.Stop();
				}
			}
		}
	}
	private void stopLocalSound(UnityEngine.GameObject go) {
		// LocalSound
		LocalSound[] vLS = go.GetComponentsInChildren<LocalSound>();
		foreach(LocalSound ls in vLS) {
			ls.stop();
		}
	}
	
	public void showGameObjectDuplicate(string name) {
		UnityEngine.GameObject go = UnityUtility.findChildR_Force(goGroup, name);
		if(go != null) {
			// Instantiate without a parent puts the copy at the scene root, outside goGroup. That
			// is why it is tracked in vDuplicateGO and destroyed by release. The world position,
			// scale and rotation are copied from the source object.
			UnityEngine.GameObject _go = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(go);
			_go.SetActive(true);
			_go.transform.position = go.transform.position;
			_go.transform.localScale = go.transform.localScale;
			_go.transform.rotation = go.transform.rotation;
			
			// LocalSounds inherited from the source are stopped before the clip sounds play, so
			// the copy does not repeat whatever the original was playing.
			stopLocalSound(_go);
			
			// Sound
			SoundClipR.PlaySondInGO(_go);
			_AddAudioControl(_go);
			vDuplicateGO.Add(_go);
		}
	}
	
	public void showGameObject(string name, bool bShow) {
		UnityEngine.GameObject go = UnityUtility.findChildR_Force(goGroup, name);
		if(go != null) {
			// Sounds are stopped whether the object is shown or hidden. Only showing replays them
			// and registers their sources.
			stopLocalSound(go);

			go.SetActive(bShow);
			if(bShow) {
				// Sound
				SoundClipR.PlaySondInGO(go);
				_AddAudioControl(go);
			}
		}
	}

	/// <summary>
	/// A source is wrapped only if no existing AudioControl holds it, so showing an object twice
	/// adds no duplicates. The check scans the whole list for each source.
	/// </summary>
	private void _AddAudioControl(UnityEngine.GameObject go) {
		UnityEngine.AudioSource[] vASS = go.GetComponentsInChildren<UnityEngine.AudioSource>();
		for(int i = 0; i < vASS.Length; ++i) {
			bool bAdd = true;
			for(int j = 0; j < vAudioControl.Count; ++j) {
				if(vAudioControl[j].isAudioSource(vASS[i])) {
					bAdd = false;
					break;
				}
			}
			if(bAdd) {
				vAudioControl.Add(AudioControl.Query(vASS[i]));
			}
		}
	}
	
	public UnityEngine.GameObject getObj(string name) {
		return UnityUtility.findChildR(goGroup, name);
	}
	
	public void syncAudioSourceVolume() {
		for(int i = 0; i < vAudioControl.Count; ++i) {
			vAudioControl[i].syncVolume();
		}
	}
	
	public void reloadWaterSurface() {
		vWaterSurfaceCom = goGroup.GetComponentsInChildren<WaterSurfaceCom>();
		if(vWaterSurfaceCom != null) {
			for(int i = 0; i < vWaterSurfaceCom.Length; ++i) {
				vWaterSurfaceCom[i]._updateRect();
			}
		}
	}
	public void reloadLocalSound() {
		LocalSound[] vLS = goGroup.GetComponentsInChildren<LocalSound>();
		if(vWaterSurfaceCom != null) {
			for(int i = 0; i < vLS.Length; ++i) {
				vLS[i].reloadSoundClip();
			}
		}
	}

	/// <summary>
	/// This returns the first surface whose test passes for the rect, or null when none does or
	/// nothing is loaded.
	/// </summary>
	public WaterSurfaceCom doWaterSurface(Rect rect) {
		if(vWaterSurfaceCom == null) return null;
		for(int i = 0; i < vWaterSurfaceCom.Length; ++i) {
			if(vWaterSurfaceCom[i] != null && vWaterSurfaceCom[i].testSurface(rect)) {
				return vWaterSurfaceCom[i];
			}
		}
		return null;
	}
	
	public void updateDisasterSky() {
		Game.theOne._refreshBank();
		for(int i = 0; i < vDisasterGO.Count; ++i) {
			// The bank is refreshed first, so the effects show only while the current bank is
			// DISASTER.
			vDisasterGO[i].SetActive(Game.theOne.getBank() == Stage.BANK.DISASTER);
		}
	}
	
	public void write(string _stageID) {
		reloadWaterSurface();
		reloadLocalSound();
		// Every disaster effect is hidden first. updateDisasterSky then re-enables them only in
		// the DISASTER bank.
		for(int i = 0; i < vDisasterGO.Count; ++i) {
			vDisasterGO[i].SetActive(false);
		}
		
		stageID = _stageID;
		updateDisasterSky();
	}
	
	public void applyGraphicLevel() {
		if(goGroup != null) {
			Bush2D[] vBush2D = goGroup.GetComponentsInChildren<Bush2D>();
			Grass2D[] vGrass2D = goGroup.GetComponentsInChildren<Grass2D>();
			UnityEngine.ParticleSystem[] vParticleSystem = goGroup.GetComponentsInChildren<UnityEngine.ParticleSystem>();
			applyGraphicLevel(vParticleSystem, vGrass2D, vBush2D);
		}
	}
	private void applyGraphicLevel(UnityEngine.ParticleSystem[] vParticleSystem, Grass2D[] vGrass2D, Bush2D[] vBush2D) {
		for(int i = 0; i < vParticleSystem.Length; ++i) {
			// apply
			vParticleSystem[i].enableEmission = true;
			vParticleSystem[i].Clear();
		}
		for(int i = 0; i < vBush2D.Length; ++i) {
			vBush2D[i].enabled = Game.theOne.gameConfig.bGrassLeaves;
		}
		foreach(Grass2D g2d in vGrass2D) {
			if(Game.theOne.gameConfig.bGrassLeaves) {
				// OK
				g2d.enabled = true;
			}
			else {
				// off
				g2d.enabled = false;
				// Disabled grass is reset to its default material, so it does not keep the look
				// its own component gave it.
				g2d.setDefaultMaterial();
			}
		}
	}
	
	private UnityEngine.Object prefabBeLoad;
	private void _loadPrefab(string _stageID, UnityEngine.AssetBundle curAssetBundle) {
		if(curAssetBundle != null) {
			prefabBeLoad = curAssetBundle.LoadAsset<UnityEngine.GameObject>("layer");
			if(prefabBeLoad != null) {
				return;
			}
		}
		// read assigns stageID before this call, so the field and the parameter name the same
		// stage.
		string path = getPrefabPathFileName(stageID);
		prefabBeLoad = UnityEngine.Resources.Load(path);
	}
	private void releaseAudioControl() {
		AudioControl.Release(ref vAudioControl);
	}
	
	public void read(string _stageID, UnityEngine.AssetBundle assetBundle) {
		// The previous stage is released first. Unity's Destroy is deferred to the end of the
		// frame, so the old group still exists while the new one is built.
		release();
		stageID = _stageID;
		
		Night.Elevator.ClearGroup();
		
		_loadPrefab(_stageID, assetBundle);
		
		UnityEngine.Object prf = prefabBeLoad;
		if(prf != null) {
			goGroup = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(prf);
		}
		else {
			// A missing prefab still yields an empty root, so the later lookups and work have a
			// goGroup to use.
			goGroup = new UnityEngine.GameObject();
		}
		goGroup.name = "LayerMan : " + stageID;
		updatePlatformDisplay();
		
		UnityEngine.ParticleSystem[] vParticleSystem = goGroup.GetComponentsInChildren<UnityEngine.ParticleSystem>();
		Grass2D[] vGrass2D = goGroup.GetComponentsInChildren<Grass2D>();
		Bush2D[] vBush2D = goGroup.GetComponentsInChildren<Bush2D>();
		applyGraphicLevel(vParticleSystem, vGrass2D, vBush2D);
		
		vMoveBlockChain = goGroup.GetComponentsInChildren<MoveBlockChain>();
		for(int i = 0; i < vMoveBlockChain.Length; ++i) {
			vMoveBlockChain[i].gameObject.SetActive(true);
		}
		vGateBlock = goGroup.GetComponentsInChildren<GateBlock>();
		
		reloadWaterSurface();
		
		vDestructive = goGroup.GetComponentsInChildren<Destructive>();

		vDisasterGO = UnityUtility.findAllChildR_Force(goGroup, "Disaster_effect");
		updateDisasterSky();

		// Old wrappers go back to the pool before each source of the new group is wrapped.
		releaseAudioControl();
		vAS.Clear();
		UnityUtility.getAudioSourceR_Force(goGroup, vAS);
		for(int i = 0; i < vAS.Count; ++i) {
			vAudioControl.Add(AudioControl.Query(vAS[i]));
		}
		syncAudioSourceVolume();
	}

	public void breakDestructive(string name) {
		// Every destructible with the name explodes, not just the first one. vDestructive must
		// have been filled by read.
		for(int i = 0; i < vDestructive.Length; ++i) {
			if(vDestructive[i].uniqueSaveName == name) {
				vDestructive[i].doExplode(true);
			}
		}
	}
	public bool breakDestructive(Line line) {
		bool bAnyBroken = false;
		if(vDestructive != null) {
			// There is no early exit, so every destructible the line hits is tested and broken.
			for(int i = 0; i < vDestructive.Length; ++i) {
				if(vDestructive[i].hitByLine(line)) {
					bAnyBroken = true;
				}
			}
		}
		return bAnyBroken;
	}
	public bool breakDestructive(Rect rect, bool bBomb) {
		bool bAnyBroken = false;
		if(vDestructive != null) {
			for(int i = 0; i < vDestructive.Length; ++i) {
				// With bBomb, only destructibles flagged bDestroyByBomb are tested against the
				// rect.
				if(bBomb) {
					if(vDestructive[i].bDestroyByBomb) {
						if(vDestructive[i].hitByRect(rect)) {
							bAnyBroken = true;
						}
					}
				}
				else {
					if(vDestructive[i].hitByRect(rect)) {
						bAnyBroken = true;
					}
				}
			}
		}
		return bAnyBroken;
	}
	public void release() {
		for(int i = 0; i < vDuplicateGO.Count; ++i) {
			UnityEngine.Object.Destroy(vDuplicateGO[i]);
		}
		vDuplicateGO.Clear();
		
		
		if(goGroup != null) {
			UnityEngine.Object.Destroy(goGroup);
			goGroup = null;
		}
		stageID = null;
		
		// The cached arrays are nulled here, so later queries see no stage until the next read.
		vDestructive = null;
		vMoveBlockChain = null;
		vGateBlock = null;
		vWaterSurfaceCom = null;
	}
	#endregion
}

} // end_package
