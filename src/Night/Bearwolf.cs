/*
 * Defines a ground enemy and its AI graph. Unless the graph is read from file, it patrols, then
 * chases and picks from box actions plus two AIRush works. On entering the stage the object adds
 * three soft blocks and disables its AI. It also holds a foreleg bone's rotation through a bone
 * update callback. On its death frame it starts a script on a named event area, and every
 * afterWork soft-blocks a fixed list of object IDs.
 */
namespace Night {
	using UnityEngine;
	using Talribex.SideScroller;
	using Talribex.ActSystem;
	using Talribex.Time;
	using System.Diagnostics;
	using Talribex.Geometry;
	using Talribex.Physic;
	using Debug = UnityEngine.Debug;
	using System.Collections.Generic;
	using Spine;
	using Talribex.Effect;
	using Talribex.AI;
	
	internal class BearwolfAI : AIGraph {
		public BearwolfAI(Bearwolf bw) : base(SID.BEAR_WOLF) {
			bRetreatIfBossFight = false;
			if(_bReadFile) {
				return;
			}
			
			clearAI();

			// Reached only when the graph is built here, so a graph read from file skips this
			// target setup; bRetreatIfBossFight above is set in both cases.
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3);

			AIGroundPatrol ai = new AIGroundPatrol("地面追擊");
			ai.setWaitTime(3f, 6f);
			addAIWork(ai);
			AIGroundChase2 aichs = new AIGroundChase2(false);
			addAIWork(aichs);
			aichs.addBoxAction(null, "獠牙刺擊", null, new string[]{"獠牙刺擊"}, 0.5f, 1.5f, 2);
			aichs.addBoxAction(null, "三連刺", null, new string[]{"三連刺"}, 2, 4f, 2);
			aichs.addBoxAction(null, "地板重擊", null, new string[]{"地板重擊"}, 1.5f, 2f, 2);
			aichs.addBoxAction(null, "後退", null, new string[]{"後退"}, 3, 7f, 5);
			aichs.addBoxAction(null, "吼叫", null, new string[]{"吼叫"}, 5, 9f, 3);
			aichs.addBoxAction(null, "跳壓", null, new string[]{"跳壓"}, 1, 3, 2);
			aichs.addBoxAction(null, "獠牙突進快", "獠牙突進快", null, 2, 5, 5);
			AIRush ai1 = new AIRush("地面追擊", new string[] {"獠牙突進快/預備", "獠牙突進快/移動", "獠牙突進快/頂起"}, 6);
			// The rush's name equals the third argument of the box action above, which passes null
			// for its own act list.
			ai1.name = "獠牙突進快";
			ai1.setStopIfNear(6, 2);
			addAIWork(ai1);
			aichs.addBoxAction(null, "獠牙突進慢", "獠牙突進慢", null, 1, 4, 3);
			ai1 = new AIRush("地面追擊", new string[] {"獠牙突進慢/預備", "獠牙突進慢/移動", "獠牙突進慢/頂起"}, 6);
			ai1.name = "獠牙突進慢";
			ai1.setStopIfNear(6, 2);
			addAIWork(ai1);
			addAIWork(new AIHurt("地面追擊"));
			addAIWork(new AIDeath(null));
		}

		override public void work(AIData info) {
			base.work(info);
		}
		public void onDamage(int dmg, bool bHurt) {
		}
	}
	public class Bearwolf : StageActObj {
		public Bearwolf() {
			defZ = 0.5f;
			filePathName = "Character/Bearwolf";
			softBlock = PhysicObj.SOFT_BLOCK.SOFT;

			bUseInput = false;
			bNoWriteEditor = false;
			bNoAutoRelease = false;
			mRecordMode = RecordMode.NORMAL;

			selfCollideBit = PhysicObj.COLLIDE_MON;
			targetCollideBit = PhysicObj.COLLIDE_MAP + PhysicObj.COLLIDE_PLAYER;
			attackTargetFlag = StageObj.objType.Hero;
			queryUnitAttr(false);
			queryActiveOverlapGroup();
			queryPassiveOverlap(1 << AE_Overlap.HURT_TYPE);
			addAIGraph(new BearwolfAI(this));
		}
		override public void beginBattle() {
			base.beginBattle();
			
		}
		override public void onEnterStage(Stage stage) {
			base.onEnterStage(stage);
			addSoftBlock("FrontSoftBlockX");
			addSoftBlock("BackSoftBlockX");
			addSoftBlock("TeethSoftBlockX");
			vBone = aniObj.getVBone("R_ForeLeg_Lower");
			// Each time it is invoked, the callback sets Rotation to 180 on every bone in vBone,
			// so the animation's own rotation for those bones does not show.
			aniObj.addBoneUpdateLocal(SkeletonAnimation_UpdateLocal);
			aiGraph.bEnable = false;
		}
		private void SkeletonAnimation_UpdateLocal(Spine.Unity.ISkeletonAnimation animated) {
			foreach(Bone b in vBone) {
				b.Rotation = 180;
			}
		}
		List<Bone> vBone;
		float rotateBone;
		
		override public void _beHitAI(StageObj activeObj, AE_Overlap.HURT hurtType, Point force, float hurtTime, int attackDamageGate, bool bHurtFront) {
			base._beHitAI(activeObj, hurtType, force, hurtTime, attackDamageGate, bHurtFront);
		}

		override public void preWork(StageInfo info) {
			base.preWork(info);
			rotateBone += 30 * info.timeInfo.timePass;
			KeyMan keyMan = (KeyMan)info.keyMan;
		}
		
		override public void afterWork(StageInfo info) {
			base.afterWork(info);
			if(bDeadNow) {
				// Looked up by name on the death frame; when no such EventArea exists, no death
				// script is started.
				EventArea ea = info.stage.getObjInName("BOSS事件區") as EventArea;
				if(ea != null) {
					ea.scriptVM.beginScript("BOSS死掉");
				}
			}
			doSoftBlockX(vBlockObjID, info);
		}
		static int[]vBlockObjID = new int[] {
			SID.MINION_A,
			SID.HERO,
			SID.HEAVY_KNIGHT,
			SID.CROSSBOW_MAN,
		};
	}
}
