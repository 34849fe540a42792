/*
 * Defines a ground enemy with a life bar that targets heroes through an AI graph that only sets
 * target info here. After each frame it soft-blocks a fixed ID list.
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
	
	internal class BlueSoldierAI : AIGraph {
		public BlueSoldierAI() : base(SID.BLUE_SOLDIER) {
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3);
		}
	}
	public class BlueSoldier : StageActObj {
		public BlueSoldier() {
			defZ = 0.5f;
			filePathName = "Character/BlueSoldier";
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
			addAIGraph(new BlueSoldierAI());
			queryLifeBar();
		}

		override public void preWork(StageInfo info) {
			base.preWork(info);
			KeyMan keyMan = (KeyMan)info.keyMan;
		}
		static int[]vBlockObjID = new int[] {
			SID.MINION_A,
			SID.HERO,
			SID.HEAVY_KNIGHT,
		};
		override public void afterWork(StageInfo info) {
			base.afterWork(info);
			// Runs after the base step against the three IDs listed above.
			doSoftBlockX(vBlockObjID, info);
		}
	}
}
