/*
 * A ground skeleton enemy that soft-blocks along x against the minion, hero and heavy knight SIDs,
 * and can begin in either of two ambush AI works depending on initIdleType.
 */
using UnityEngine;
using Talribex;
using SID_PARAM = ActiveObjectParam.SID_INFO_PARAM_ENUM;
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.ActSystem;
using Talribex.Time;
using Talribex.SideScroller;

namespace Night
{
	public class RedCrawlingSkeleton : StageActObj
	{
		static int[] vBlockObjID = new int[]{ SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT};
		
		public RedCrawlingSkeleton()
		{
			defZ = 0.5f;
			filePathName = "Character/RedCrawlingSkeleton";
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
			addAIGraph( new RedCrawlingSkeletonAI());

			queryLifeBar();
		}

		public override void resetStatusPos()
		{
			base.resetStatusPos();

			// On reset, the ambush work matching initIdleType is started. Any other type leaves
			// the AI as base.resetStatusPos set it, and updateActAni runs in every case.
			if ( initIdleType == INIT_IDLE.HIDE_HIGH)
			{
				aiGraph.start( "高處埋伏", aiData);
			}
			else if ( initIdleType == INIT_IDLE.HIDE_GROUND)
			{
				aiGraph.start( "地面埋伏", aiData);
			}
			updateActAni();
		}

		public override void preWork(StageInfo info)
		{
			base.preWork(info);
			_ = info.keyMan;
			
		}

		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);
			
			// Runs after base.afterWork, with vBlockObjID as the list of SIDs to block against.
			doSoftBlockX( vBlockObjID, info);

		}
		
	}
}
