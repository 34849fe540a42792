/*
 * Spawns an effect through EffectMan at its trigger time and prepares the new instance. That means
 * restarting HurtPolygonTimeCom timers, presetting DamageCom targets and initial direction, and
 * setting collider clocks. It then positions the effect by link mode. GLOBAL links are placed once
 * at spawn and never moved again. LOCAL links are repositioned on every work call from the object
 * position plus a facing-mirrored offset, or from a bone position supplied by the subclass.
 * newCreateEffectInfo together with recycleCounter tracks the spawned instance so that a pooled
 * effect reused by someone else is dropped rather than moved. The data is serialized with a
 * per-class version byte after the base ActEvent data.
 */
using System.Collections.Generic;
using UnityEngine;
using Talribex.Editor;
using Talribex.Effect;
using Talribex.IO;
using Talribex.Geometry;


namespace Talribex.ActSystem {
public abstract class AE_Effect : ActEvent {
    
  /// <summary>
  /// Handle to the effect spawned by this event. It is cleared on act start, when the effect ends,
  /// or when its pool counter no longer matches recycleCounter.
  /// </summary>
  EffectInfo newCreateEffectInfo;
  /// <summary>
  /// Template settings that are passed to EffectMan.AddEffectInternal and serialized. Spawned
  /// copies are reached through newCreateEffectInfo.
  /// </summary>
  protected EffectInfo effectInfo = new EffectInfo();
    
  bool bInitFaceRight;
    
  // 原本在frame0 建立effect, 但是在patrol中建立時, 忘記actInfo.init, 所以effect沒有重置, 造成spine錯誤效果
  bool bAtFrameZero;

  protected Point offset;
  protected bool bFlipSpineBone;
  /// <summary>
  /// The spawned effect's recycleCounter captured at spawn time. It starts at -1 before anything
  /// has been spawned.
  /// </summary>
  int recycleCounter=-1;

  bool bCreateNewEffectInfo_NoUse;

	// 連動spine bone 特效位置
	public abstract Point onGetBonePos(ActInfo _info);
	
	Point initGlobalPos = new Point(0,0);
	
	protected float spineScale = 1;
	
  public AE_Effect()
  {
    setTriggerFrame(1);
  }

	/// <summary>
	/// Cache filled by getCollideComNotClone. The other two arrays are refilled on every spawn.
	/// </summary>
	CollideCom[] vCC;
	HurtPolygonTimeCom[] vHPTC;
	DamageCom[] vDCom;
	
	protected DamageCom.TARGET damageComTarget = DamageCom.TARGET.NULL;

	public override void onStartAct(ActInfo _info) {
		base.onStartAct(_info);
		
		newCreateEffectInfo = null;

    // When the trigger time is 0, the flag forces a spawn on the next work call even if
    // isTriggerTime does not report it.
    if(getTriggerTime() == 0)
    {
      // 設定旗標在frame=0
      bAtFrameZero = true;
    }
	}
  
  /// <summary>
  /// Appends to the caller's list without clearing it. Components come from effectInfo.goEffect,
  /// and nothing is added when that object is null.
  /// </summary>
  public void getHurtBoxTimeCom(List<HurtBoxTimeCom> vHurtBoxCom) {
    if(effectInfo.goEffect != null) {
      var coms = effectInfo.goEffect.GetComponentsInChildren<HurtBoxTimeCom>();
      if(coms != null) {
        for(int i=0; i<coms.Length; ++i) {
          vHurtBoxCom.Add(coms[i]);
        }
      }
    }
  }
	
  /// <summary>
  /// Looks up the CollideCom array only once while effectInfo.goEffect exists, then hands back the
  /// cached array. The cache is reset to null when goEffect is null.
  /// </summary>
  public void getCollideComNotClone(ref CollideCom[] vGetCC) {
    if(effectInfo.goEffect != null) {
      // 只複製一次
      if(vCC == null) {
        vCC = effectInfo.goEffect.GetComponentsInChildren<CollideCom>();
      }
    }
    else
    {
      vCC = null;
    }
    
    vGetCC = vCC;
  }
	
	/// <summary>
	/// Gives every collider found the template's maxEmitTime as its clock.
	/// </summary>
	void _setCollideComClock() {
		CollideCom[] coms=null;
		getCollideComNotClone(ref coms);
		if(coms != null) {
			for(int i=0; i<coms.Length; ++i) {
				coms[i].setClock(effectInfo.maxEmitTime);
			}
		}
	}
	
	/// <summary>
	/// Disables damage only on the currently spawned instance. It does nothing when nothing is
	/// spawned or the effect object is gone.
	/// </summary>
	public void disableDamageCom() {
		if(newCreateEffectInfo != null) {
			if(newCreateEffectInfo.goEffect != null) {
				var coms = newCreateEffectInfo.goEffect.GetComponentsInChildren<DamageCom>();
				for(int i=0; i<coms.Length; ++i) {
					coms[i].setDisable();	
				}
			}
		}
	}

  public override bool work(ActInfo _info) {
    // 檢查patrol有沒有將sys.init
    if(newCreateEffectInfo != null) {
      // A mismatched counter means the pool handed this effect object to another owner. Dropping
      // the reference keeps this event from repositioning someone else's effect.
      if(this.recycleCounter != newCreateEffectInfo.recycleCounter)
    	  newCreateEffectInfo = null;
    	else if(newCreateEffectInfo.bEnd == true)
    		newCreateEffectInfo = null;
    }

    // Objects without unitAttr never spawn or move an effect.
    if(((Night.StageObj)_info.stageObj).unitAttr == null)
      return false;

    bool moving=((Night.StageObj)_info.stageObj).unitAttr.bDead==false;

    // Position and facing are sampled at spawn time. initGlobalPos is what GLOBAL links stay at.
    if(_info.sys.isTriggerTime(getTriggerTime(), moving) || bAtFrameZero)
    {
    	bAtFrameZero=false;
    	initGlobalPos = _info.stageObj.pos;
      bInitFaceRight = _info.stageObj.bFaceRight;
      effectInfo.flip = EffectInfo.FLIP.NULL;
      // Only directional links are mirrored, by a 180° Y rotation when the object faces left.
      if(effectInfo.link == EffectInfo.LINK.GLOBAL_DIR || effectInfo.link == EffectInfo.LINK.LOCAL_DIR)
      {
        if(!bInitFaceRight)
        {
          effectInfo.flip = EffectInfo.FLIP.ROTATE_Y_180;
        }
      }
  
      newCreateEffectInfo = EffectMan.AddEffectInternal(effectInfo);
      // 由於特效可能orphan(特效結束) 所以記錄自己特效的counter, 才不會複製到別人的特效數值
      recycleCounter = newCreateEffectInfo.recycleCounter;

      	if(newCreateEffectInfo.goEffect != null) {
      		// 曳軌timer reset
	        vHPTC = newCreateEffectInfo.goEffect.GetComponentsInChildren<HurtPolygonTimeCom>();
	        for(int i=0; i<vHPTC.Length; ++i)
          {
	          vHPTC[i].restart();
	        }
             
            // initDir
	        vDCom = newCreateEffectInfo.goEffect.GetComponentsInChildren<DamageCom>();
	        // The preset target is applied only when a subclass has set damageComTarget to
	        // something other than NULL.
	        if(damageComTarget != DamageCom.TARGET.NULL) {
	        	for(int i=0; i<vDCom.Length; ++i) {
	        		vDCom[i].setPreSetTarget(damageComTarget);
	        	}
	        }

	        for(int i=0; i<vDCom.Length; ++i)
	        {
	          vDCom[i].setInitDir(_info.stageObj, _info.stageObj.bFaceRight);
	        }
      	}
      	
      	// 設定碰撞器的延遲反應時間
      	_setCollideComClock();
      
      // GLOBAL links are placed once here, at the bone position if linkBoneName is set or
      // otherwise at the spawn position, and they return without per-frame tracking.
      if(effectInfo.link == EffectInfo.LINK.GLOBAL_DIR) {
      	if(effectInfo.linkBoneName != "") {
          newCreateEffectInfo.setPosition(onGetBonePos(_info));
      	}
      	else {
            newCreateEffectInfo.setPosition(initGlobalPos);
      		}
      	return false;
      }
      else if(effectInfo.link == EffectInfo.LINK.GLOBAL_NO_DIR) {
      	
      	if(effectInfo.linkBoneName != "") {
        	newCreateEffectInfo.setPosition(onGetBonePos(_info));
      	}
      	else {
        	newCreateEffectInfo.setPosition(initGlobalPos);
      	}
      	return false;
      }
    }
    

	// Later calls for GLOBAL links stop here, so the effect stays where it was spawned.
	if(effectInfo.link == EffectInfo.LINK.GLOBAL_DIR) {
		return false;
	}
	else if(effectInfo.link == EffectInfo.LINK.GLOBAL_NO_DIR) {
		return false;
	}
	
	// LOCAL links follow the object on every call.
	Point pos = _info.stageObj.pos;

    if(effectInfo.link == EffectInfo.LINK.LOCAL_DIR)
    {
      if(effectInfo.linkBoneName != "") {
        pos = onGetBonePos(_info);
      }
      else {
        pos = _info.stageObj.pos;
        if(_info.stageObj.bFaceRight)
        {
          // The offset is mirrored by facing. For example, offset (2,1) shifts by (2,1) when
          // facing right and by (-2,1) when facing left.
          pos.shift(offset);
        }
        else
        {
          pos.shift(-offset.x, offset.y);
        }
      }
    }
    else if(effectInfo.link == EffectInfo.LINK.LOCAL_NO_DIR)
    {
      if(effectInfo.linkBoneName != "") {
        pos = onGetBonePos(_info);
      }
      else {
        pos = _info.stageObj.pos;
        // LOCAL_NO_DIR applies the offset unmirrored whichever way the object faces.
        pos.shift(offset);
      }
    }

    // Movement is applied only while a live, unrecycled spawned effect is held.
    if(newCreateEffectInfo != null)
    {
      newCreateEffectInfo.setPosition(pos);
    }

    return false;
  }
  
  /// <summary>
  /// Field order must match read. Version 4 covers spineScale (v1), offset (v2), bFlipSpineBone
  /// (v3) and bCreateNewEffectInfo_NoUse (v4).
  /// </summary>
  public override void write(BinWriter io)
  {
    base.write(io);
    
    byte version = 4;
    io.write(version);
    
    effectInfo.write(io);
    io.write(spineScale);
    offset.write(io);
    io.write(bFlipSpineBone);
    
    io.write(bCreateNewEffectInfo_NoUse);
	}
  
  public override void preload()
  {
    base.preload();
    
    effectInfo._preLoadPrefabNoKeepOne();
  }

  public override void read(BinReader io)
  {
    // Releases the current template resources before the base reads and overwrites the data.
    release();
    
    base.read(io);
    
    byte version;
    io.read(out version);
    
    effectInfo.read(io);
    
    // Fields missing from older versions keep their current values.
    if(version>=1)
        io.read(out spineScale);
    
    if(version>=2)
        offset.read(io);
        
    if(version>=3)
        io.read(out bFlipSpineBone);
        
    if(version>=4)
      io.read(out bCreateNewEffectInfo_NoUse);
    
    
    version++;
  }

  public override void release()
  {
    effectInfo.release();
  }

  /// <summary>
  /// When ActEvent.bOnyEditSound is set, nothing is drawn, including the base timing fields.
  /// </summary>
  public override void makeGUI(FN_ActionList fnActList)
  {
    if(ActEvent.bOnyEditSound)
      return;

    base.makeGUI(fnActList);
    
    effectInfo.makeGUI();
    
    ED_GUI.LabelField("spine縮放 位移(x,y), 左右鏡射");
    ED_GUI.BeginHorizontal();
    spineScale = ED_GUI.FloatField(spineScale, 50);
    offset.x = ED_GUI.FloatField(offset.x, 50);
    offset.y = ED_GUI.FloatField(offset.y, 50);
    bFlipSpineBone = ED_GUI.Toggle(bFlipSpineBone, 20);
    ED_GUI.EndHorizontal();
  }
}//end class
}//end namespace
