/*
 * Sets up a training dummy that targets monsters through DummyAI. On each afterWork it holds the
 * "處決/循環" act while a dizzy effect is present and soft-blocks along X against the listed objects.
 * It then snaps facing back to bInitFaceRight and refills HP, so damage never carries over between
 * frames.
 */
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.AI;

namespace Night
{
////////////////////////////////////////////////////////////////////////////////

	class DummyAI : AIGraph
	{
		public DummyAI() : base(SID.DUMMY)
		{
			setTargetInfo(vTargetOfMonster, AIGraph.TARGET.FIRST, 3 );
		}

	}//end of class DummyAI

	public class Dummy : StageActObj
	{
		/// <summary>
		/// Only minion A, the hero and the heavy knight are pushed back by doSoftBlockX.
		/// </summary>
		private static int[] vBlockObjID = new int[] {SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT};

		public Dummy()
		{
			defZ = 0.5f;
			
			filePathName = "Character/Dummy";
			softBlock = PhysicObj.SOFT_BLOCK.SOFT;

			bUseInput		= false;//		玩家是否控制此物件
			bNoWriteEditor  = false;//		React Editor中是否不顯示此物件
			bNoAutoRelease	= false;//		不自動化物件釋放

			mRecordMode = StageObj.RecordMode.NORMAL;

			selfCollideBit = 1<<1;	//	自身碰撞特性
			targetCollideBit = 1 | 4;//		對何種碰撞特性起作用

			attackTargetFlag = 1;	//攻擊那一個陣營

			queryUnitAttr( false );
			queryActiveOverlapGroup();
			queryPassiveOverlap(4);	//4 參考SID.cs OVERLAP
			
			addAIGraph( new DummyAI() );
		}

		override public void preWork(StageInfo info)
		{
			base.preWork( info );
		}

		override public void afterWork( StageInfo info )
		{
			base.afterWork( info );


			if (dizzyEffectInfo != null)
			{
				actSys.keepAct("處決/循環");
			}

			doSoftBlockX(vBlockObjID, info);

			// Reset after blocking, so any turn or hit within the frame leaves no lasting change
			// to facing or HP.
			bFaceRight = bInitFaceRight;
			unitAttr.HP.full();
		}
	
	}//end of Dummy
}//namespace Night
