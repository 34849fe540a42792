/*
 * A red shield skeleton that takes reduced front damage in its guard and walking acts. It starts
 * in a ground ambush whose detect mode comes from initIdleParam, and it stays hidden while buried
 * or dead. On death it sets off a falling break animation, and each frame it soft-blocks against
 * the SIDs in vBlockObjID.
 */
using UnityEngine;
using Talribex;
using SID_PARAM = ActiveObjectParam.SID_INFO_PARAM_ENUM;
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.ActSystem;
using Talribex.Time;
using Talribex.SideScroller;
using Talribex.AI;

namespace Night
{
	public class RedSkeletonShield : StageActObj
	{
		static int[] vBlockObjID = new int[]{ SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT, SID.CROSSBOW_MAN, SID.SKELETON_SWORD, SID.GHOUL, SID.GHOUL_AXE};

		float oilBottleDelay;

		AniObjRec aniBreak = new AniObjRec();
		FallPhysic fallPhysic = new FallPhysic();

		public RedSkeletonShield()
		{
			defZ = 0.5f;
			filePathName = "Character/RedSkeletonShield";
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
			queryPassiveOverlap(4);
			addAIGraph( new RedSkeletonShieldAI());

			aniBreak.load("Character/SkeletonSword/Red_Skeleton", null, pos);
			aniBreak.show(false);

			queryLifeBar();

			// This matches the rate afterWork applies in guard acts, so the reduction holds before
			// the first update as well.
			unitAttr.frontDamageRate = 0.6f;
		}


		public override void reset()
		{
			base.reset();
			AIHideGround hide = startAI( "地面埋伏") as AIHideGround;
			if ( hide != null)
			{
				// initIdleParam is cast directly to AIHideGround.DETECT; an int outside the enum
				// passes through the cast unchanged.
				hide.detect = (AIHideGround.DETECT)initIdleParam;
			}
		}

		public override void preWork(StageInfo info)
		{
			base.preWork(info);
			
		}

		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);
			
			string[] vShieldAct = new string[]{"站立/警戒", "走路", "走路/向後"};
			// Rechecked every frame. Example: while in "走路/向後", front hits use 0.6; in any attack
			// act they use 1.
			if( actSys.curAct.checkName( vShieldAct))
			{
				unitAttr.frontDamageRate = 0.6f;
			}
			else
			{
				unitAttr.frontDamageRate = 1f;
			}
			
			if ( unitAttr.bDead && !fallPhysic.bInWork)
			{
				aniBreak.show(true);
				aniBreak.setPos(pos);
				fallPhysic.init(aniBreak, -400f, 400f, 400, 800);
				aniBreak.show(false);
			}
			// The animation is hidden while in the ground hide act or once the skeleton is dead.
			aniObj.show(actSys.curAct.name != "地面/隱藏" && !unitAttr.bDead);

			doSoftBlockX( vBlockObjID, info);
			oilBottleDelay -= info.timeInfo.timePass;

		}

	
		public override void makeGUI()
		{
			// The idle-type GUI is built before the base GUI.
			makeInitIdleGUI(false);
			base.makeGUI();
		}


		public override void release()
		{
			base.release();
			aniBreak.release();
		}
		
	}
}
