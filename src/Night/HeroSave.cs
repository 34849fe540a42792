/*
 * Saves the hero's state to a binary stream and restores it, and also handles per-frame bow
 * aiming, an editor stats panel and a test for an execution-ready target in front of the hero.
 * `writeSave` writes a version byte and then a fixed sequence of fields. `readSave` reads the same
 * sequence back, using the version to skip fields that older saves lack. After a load, runtime
 * state such as the slope, the action, HP, the camera and the UI is reset around the restored
 * data. `lateWork` runs each frame and eases the body rotation toward a target chosen by the
 * current bow state, then updates the equipment mesh.
 */
using Talribex;
using Talribex.Editor;
using Talribex.Effect;
using Talribex.SideScroller;
using Talribex.Geometry;
using Talribex.IO;
using Talribex.UnitAttrib;
using Talribex.AI;

namespace Night
{
	public partial class Hero : StageActObj
	{
        private enum ACT_SYS 
		{
			SWORD,
			AXE,
			DAGGER,
			BOW,
			KUNG_FU,
			NUN,
			WITCH,
			COUNT,
		}

		/// <summary>
		/// Stage filter that accepts an object only if its current AI work is an AIExecution and
		/// its rect overlaps a strip 3 units wide just past the hero's facing edge. For example, a
		/// hero spanning 10..20 and facing right tests the strip 20..23.
		/// </summary>
		public class IF_DO_EXECUTION : Talribex.SideScroller.Stage.IF_OBJ_FILTER
		{
			Hero hero;
			public IF_DO_EXECUTION(Hero _hero)
			{
				hero=_hero;
			}
			#region IF_OBJ_FILTER Members
			public bool func(Talribex.SideScroller.StageObj so)
			{
				if(so==null)
					return false;
				if(so.aiGraph==null)
					return false;
				if((so.aiGraph.getCurAIWork() is AIExecution)==false)
					return false;
				Rect rect=hero.rect;
				if(hero.bFaceRight)
				{
					rect.left=rect.right;
					rect.right+=3;
				}
				else
				{
					rect.right=rect.left;
					rect.left-=3;
				}
				if(so.rect.isOverlap(rect)==true)			
					return true;
				return false;
			}
			#endregion
		}

		/// <summary>
		/// The write order must match `readSave` exactly. A new field goes at the end, with a
		/// higher version and a matching version-gated read.
		/// </summary>
		public override void writeSave(BinWriter io) 
		{
			base.writeSave(io);
			byte version=11;
			io.write(version);
			pos.write(io);
			io.write(bFaceRight);
			itemBag.write(io);
            equipments.write(io);
			levelExp.write(io);
			unitAttr.write(io);
			skillTree.write(io);
			signTable.write(io);
			io.write(saveStageID);
			deathInfo.write(io);
			io.write(saveCounter);
			io.write(curWeaponOffset);
			wareHouse.write(io);
			io.write(curArrowID);
            io.write(bShowLevelUp);
            discoveryMan.write(io);
            TeleportTable.theOne.writeSave(io);
            ItemDropTable.theOne.writeSave(io);
            GameUI.theOne.mapWnd.write(io);
            GameUI.theOne.noteWnd.write(io);
            savePointPos.write(io);
            io.write(deathRevineCounter);
            io.write(gameRound);
		}

		public override void readSave(BinReader io) 
		{
			base.readSave(io);
			// Fields up to curWeaponOffset are read for every version; each later block is read
			// only when the save's version is high enough.
			byte version=io.readByte();
			Point savedPos=new Point();
			savedPos.read(io);
			setPos(savedPos);
			bFaceRight=io.readBool();
			itemBag.read(io);
			equipments.read(io);
			levelExp.read(io);			
			unitAttr.read(io);
			skillTree.read(io);
			signTable.read(io);
			io.read(out saveStageID);
			deathInfo.read(io);
			io.read(out saveCounter);
			io.read(out curWeaponOffset);
			// Rebuilding equipment and resetting the slope, the action and the ground info happen
			// here, after the core fields are read and before the optional version-gated ones.
			updateEquipMeshActSys(true,true,true);
			accuSlopeSpeedX=0.0f;
			curSlopeRZ=0.0f;
			targetSlopeRZ=0.0f;
			actSys.startAct("站立");
			hitGroundInfo.clear();
			makeSwordSkill2Counter();
			// Each gate follows the write order. A version-5 save stops after ItemDropTable and
			// leaves every later field at its current in-memory value.
			if(version>=1)
			{
				wareHouse.read(io);
				io.read(out curArrowID);
			}
            if (version >= 2)
            {
	            io.read(out bShowLevelUp);
            }
            if (version >= 3)
            {
	            discoveryMan.read(io);
            }
            if (version >= 4)
            {
	            TeleportTable.theOne.readSave(io);
            }
            if (version >= 5)
            {
                ItemDropTable.theOne.readSave(io);
            }
            if (version >= 6)
            {
                GameUI.theOne.mapWnd.read(io);
            }
            if (version >= 7)
            {
                GameUI.theOne.noteWnd.read(io);
            }
            if (version >= 8)
            {
                savePointPos.read(io);
            }
            if (version >= 9)
            {
                io.read(out deathRevineCounter);
            }
            if (version >= 10)
            {
                io.read(out gameRound);
            }
            // Saves at version 10 or lower get these two grants on load. Version-11 saves, as
            // written now, skip them.
            if (version <= 10)
            {
                giveZecZecItem();
                giveTwitchDropItem();
            }
            itemSpellMan.reset();
			GameUI.theOne.quickItemWnd.updateBoth();

			// A hero saved with zero or negative HP loads with 1 HP.
			if(unitAttr.HP.cur<=0)
				unitAttr.HP.cur=1;
            
			Toad.mode = Toad.MODE.NORMAL;
			// The camera target is set only after the position has been restored by `setPos`
			// above.
			Game.theOne.curStage.setCameraTarget(this);

            checkAchievement_AllSpell();
            checkAchievement_AttribPoint();
            checkAchievement_AllWeaponArmor_MagicBook();
		}

		#region lateWork
		enum CLIMB
		{
			NO,
			MID_ACT,
			UP_ACT,
			UP
		}
		enum LADDER
		{
			TO_POS_FROM_TOP,
			TO_POS_FROM_BOTTOM,
			CHANGE_FROM_TOP,
			CHANGE_FROM_BOTTOM,
			READY,
			END_TO_DOWN,
			END_TO_UP,
			JUMP_OUT,
		}
		#endregion
		#region BOW 
		enum BOW_STATE
		{
			KEY_BEGIN,
			READY,
			END,
			KEY_STEP,
			MOUSE,
			NULL,
		}
		#endregion
		/// <summary>
		/// Returns early, skipping `equipMesh.lateWork`, when there is no stage info or no key
		/// manager.
		/// </summary>
		public void lateWork(Talribex.SideScroller.StageInfo stageInfo)
		{

			if (stageInfo == null)
				return;
			KeyMan keyMan = (KeyMan)Game.theOne.curStage.getKeyMan();
			if (keyMan == null)
				return;
			Hero hero = this;

			bool bDoing = false;

			// BOW SYSTEM
			if (bowState == BOW_STATE.MOUSE)
			{
				float degree = 0.0f;
				bDoing = true;
				// Vector from the bow-string bone to the mouse in world space. When facing left, x
				// is mirrored so the angle is measured the same way for both facings.
				Point pt = new Point(equipMesh.getStringBonePos(), keyMan.mouseWorldPos);
				if (hero.bFaceRight == true)
					degree = Math.getDegree(pt);
				else
				{
					pt.x = -pt.x;
					degree = Math.getDegree(pt);
				}

				// Positive angles are scaled by 1.6 and negative ones by 1.05 before the ±60
				// clamp. For example, 40 becomes 64 and is clamped to 60, while -20 becomes -21.
				if (degree > 0.0f)
				{
					degree *= 1.6f;
				}
				if (degree < 0.0f)
				{
					degree *= 1.05f;
				}

				if (degree > 60.0f)
					degree = 60.0f;
				else if (degree < -60.0f)
					degree = -60.0f;
				// Moves the rotation toward the target by at most 180 degrees per second, scaled
				// by timePass.
				bodyRotateDreeeZ = Math.stepNear(degree, bodyRotateDreeeZ, 180.0f * stageInfo.timeInfo.timePass);
			}
			else if (bowState == BOW_STATE.KEY_BEGIN)
			{
				// Eases back to preBodyRotateDegreeZ and switches to READY only once the two
				// values are exactly equal.
				bDoing = true;
				if (preBodyRotateDegreeZ != bodyRotateDreeeZ)
				{
					bodyRotateDreeeZ = Math.stepNear(preBodyRotateDegreeZ, bodyRotateDreeeZ, 180.0f * stageInfo.timeInfo.timePass);
				}
				else bowState = BOW_STATE.READY;
			}
			else if (bowState == BOW_STATE.END)
			{
				// Eases to 0 at 90 degrees per second, then clears the bow state.
				bDoing = true;
				if (bodyRotateDreeeZ != 0.0f)
				{
					bodyRotateDreeeZ = Math.stepNear(0.0f, bodyRotateDreeeZ, 90.0f * stageInfo.timeInfo.timePass);
				}
				else bowState = BOW_STATE.NULL;
			}
			else if (bowState == BOW_STATE.READY)
			{
				bDoing = true;
				if (keyMan.isPress(KeyMan.CMD.UP))
				{
                    // Picks the next multiple of 30 above the current angle, and the int cast
                    // truncates toward zero. For example, 10 gives 40/30 → 1 → 30, -10 gives 20/30
                    // → 0 → 0, and 60 gives 90, which is clamped to 60.
                    int degreeMultiply = (int)((bodyRotateDreeeZ + 30.0f) / 30.0f);
                    stepBodyRotateDegreeZ = (float)degreeMultiply * 30.0f;
					if (stepBodyRotateDegreeZ > 60.0f)   stepBodyRotateDegreeZ=60.0f;
					bowState = BOW_STATE.KEY_STEP;
				}
				if (keyMan.isPress(KeyMan.CMD.DOWN))
				{
                    // Same idea downward. For example, 10 gives -20/30 → 0 → 0 because of
                    // truncation, while 0 gives -1 → -30.
                    int degreeMultiply = (int)((bodyRotateDreeeZ - 30.0f) / 30.0f);
                    stepBodyRotateDegreeZ = (float)degreeMultiply * 30.0f;
					if (stepBodyRotateDegreeZ < -60.0f)   stepBodyRotateDegreeZ=-60.0f;
					bowState = BOW_STATE.KEY_STEP;
				}
				// Holding BACK or FRONT turns the body continuously at 90 degrees per second
				// within ±60. These checks run even in a frame where UP or DOWN just set a step
				// target.
				if (keyMan.isDown(KeyMan.CMD.BACK) == true)
				{
					bodyRotateDreeeZ += 90.0f * stageInfo.timeInfo.timePass;
					if (bodyRotateDreeeZ > 60.0f) bodyRotateDreeeZ = 60.0f;
				}

				if (keyMan.isDown(KeyMan.CMD.FRONT) == true)
				{
					bodyRotateDreeeZ -= 90.0f * stageInfo.timeInfo.timePass;
					if (bodyRotateDreeeZ < -60.0f) bodyRotateDreeeZ = -60.0f;
				}
			}
			else if (bowState == BOW_STATE.KEY_STEP)
			{
				// Eases to the stepped angle, then returns to READY so the next key can step
				// again.
				bDoing = true;
				if (stepBodyRotateDegreeZ != bodyRotateDreeeZ)
				{
					bodyRotateDreeeZ = Math.stepNear(stepBodyRotateDegreeZ, bodyRotateDreeeZ, 180.0f * stageInfo.timeInfo.timePass);
				}
				else bowState = BOW_STATE.READY;
			}
			equipMesh.lateWork();
		}
	
		public void makeATKGUI()
		{
			ED_GUI.Space();
			ED_GUI.Space();
			ED_GUI.Space();
            ED_GUI.LabelField("防具減傷 : " + getArmorDEF(), 200);
            ED_GUI.LabelField("額外傷害加成 : " + getExtDmgRate()+"%",200);
            ED_GUI.LabelField("額外防禦加成 : " + getExtDefRate()+"%",200);

            // criticalRate is a field refreshed by this call, so the call must come before the
            // label reads it.
            calcCriticalRate();
            ED_GUI.LabelField("爆擊機率 : " + criticalRate + "%", 200);			
			ED_GUI.LabelField("爆擊傷害比 : " +getCriticalDmgRate()+"%" , 200);

			ED_GUI.Space();
			ED_GUI.LabelField("火抗 : " + getResist(ItemNight.ELEMENT.FIRE)+"%" , 200);
			ED_GUI.LabelField("冰抗 : " + getResist(ItemNight.ELEMENT.ICE)+"%" , 200);
			ED_GUI.LabelField("雷抗 : " + getResist(ItemNight.ELEMENT.THUNDER)+"%" , 200);
			ED_GUI.LabelField("毒抗 : " + getResist(ItemNight.ELEMENT.POISON)+"%" , 200);
			ED_GUI.LabelField("出血抗 : " + getResist(ItemNight.ELEMENT.BLEED)+"%" , 200);
		}

		public enum BONE
		{
			L_HAND,
		}

		private class SerialNumberInfo
		{
			public string encryptID="";
			public string encryptData="";

			public SerialNumberInfo(string _encryptID,string _encryptData)
			{
				encryptID=_encryptID;
				encryptData=_encryptData;
			}
		}

		public enum BLOCK_RESULT
		{
			SUCCESS,
			FAIL,
			NOT_BLOCK_ACT,
		}

		public enum SP_STATE
		{
			NORMAL,
			LOW,
			EXTHAUSTED,
			NONE,
		}
		public enum SPELL
		{
			WORM,
			BLOOD_DART,
            COUNT,
			MAX = COUNT,
		}
	}
}
