/*
 * Defines an enemy with a life bar whose AI graph only sets target info here. After each frame it
 * soft-blocks a fixed ID list and restores its initial facing.
 */
namespace Night {
	using UnityEngine;
	using Talribex.SideScroller;
	using Talribex.ActSystem;
	using Talribex.Time;
	using System.Diagnostics;
	using Talribex.Geometry;
	using Talribex.Physic;
using Talribex.AI;
	using Debug = UnityEngine.Debug;
	
	internal class BloodBagAI : AIGraph {
		public BloodBagAI() : base(SID.BLOOD_BAG) {
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3);
		}
	}
	public class BloodBag : StageActObj {
		public BloodBag() {
			defZ = 0.5f;
			filePathName = "Character/BloodBag";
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
			addAIGraph(new BloodBagAI());
			queryLifeBar();
		}

		override public void preWork(StageInfo info) {
			base.preWork(info);
		}
		static int[]vBlockObjID = new int[] {
			SID.MINION_A,
			SID.HERO,
			SID.HEAVY_KNIGHT,
		};
		override public void afterWork(StageInfo info) {
			base.afterWork(info);
			doSoftBlockX(vBlockObjID, info);
			// Reset after the base step and soft blocking, so any turn made during the frame is
			// undone.
			bFaceRight = bInitFaceRight;
		}
	}
}
