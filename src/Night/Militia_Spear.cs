/*
 * Defines a stage actor for the Militia_Spear model. It uses the same setup as Mice but attaches a
 * Militia_SpearAI graph. After the base afterWork step runs, it hands the static ID list to
 * doSoftBlockX.
 */
using UnityEngine;
using UnityEngine.UI;


using Talribex;
using Talribex.AI;
using Talribex.Physic;
using Talribex.SideScroller;

using Spine;
using Spine.Unity;
using AnimationState = Spine.AnimationState;

namespace Night {
	public class Militia_Spear : StageActObj {

		static private int[] vBlockObjID = new int[] {
			SID.MINION_A,
			SID.HERO,
			SID.HEAVY_KNIGHT,
		};

		public Militia_Spear() {
			defZ = 0.5f;
			filePathName = "Character/Militia_Spear";
			softBlock = PhysicObj.SOFT_BLOCK.SOFT;
			bUseInput = false;
			bNoWriteEditor = false;
			bNoAutoRelease = false;
			mRecordMode = RecordMode.NORMAL;
			selfCollideBit = 2;
			targetCollideBit = 5;
			attackTargetFlag = 1;
			queryUnitAttr(false);
			queryActiveOverlapGroup();
			queryPassiveOverlap(4); // ::::: 圓半徑
			addAIGraph(new Militia_SpearAI());
			queryLifeBar();
		}

		public override void preWork(StageInfo info) {
			base.preWork(info);
			// The discard assignment only runs the keyMan getter on info. The value it returns is
			// not stored anywhere.
			_ = info.keyMan;
		}

		public override void afterWork(StageInfo info) {
			base.afterWork(info);
			doSoftBlockX(vBlockObjID, info);
		}

	}

}
