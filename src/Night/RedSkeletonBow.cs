/*
 * A red skeleton archer that can start hidden in the ground, locks its facing while drawing the
 * bow, and fires a FallArrow aimed toward the hero's height on each shoot notify. On death it
 * shows a falling break animation. afterWork runs all of this each frame after the base update, in
 * this order: facing lock, death effect, body visibility, soft blocking, the oil bottle timer, and
 * finally draining the act notify queue.
 */
using UnityEngine;
using System;
using Talribex;
using SID_PARAM = ActiveObjectParam.SID_INFO_PARAM_ENUM;
using Talribex.Geometry;
using Talribex.Time;
using Talribex.AI;
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.ActSystem;

namespace Night
{
	public class RedSkeletonBow : StageActObj
	{
		static int[] vBlockObjID = new int[]{ SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT, SID.CROSSBOW_MAN, SID.SKELETON_BOW,SID.SKELETON_SWORD,SID.SKELETON_SHIELD};

		/// <summary>
		/// Counts down by timePass in each afterWork. hasOilBottle is true once it reaches 0 or
		/// below, which includes its start value of 0.
		/// </summary>
		float oilBottleDelay;
		
		GameObject goBody;
		bool bShootDirRight;
		AniObjRec aniBreak = new AniObjRec();
		FallPhysic fallPhysic = new FallPhysic();
		bool bInHide = true;
		
		/// <summary>
		/// Holds the last act name seen, so the shot direction is captured only on the frame the
		/// bow act begins.
		/// </summary>
		string preActName = "";

		public RedSkeletonBow()
		{
			defZ = 0.5f;
			filePathName = "Character/RedSkeletonBow";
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
			addAIGraph( new RedSkeletonBowAI());
			queryLifeBar();


			aniBreak.load("Character/SkeletonSword/Red_Skeleton", null, pos);
			aniBreak.show(false);
		}

		public override void resetStatusPos()
		{
			base.resetStatusPos();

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
		

		public bool hasOilBottle()
		{
			return oilBottleDelay <= 0;
		}

		public override void preWork(StageInfo info)
		{
			base.preWork(info);
			_ = info.keyMan;
			
		}

		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);
			if( actSys.curAct != null)
			{
				//第一次動作會把 是否面向右邊設定給 架弓
				if( preActName != actSys.curAct.name)
				{
					if( actSys.curAct.name == "架弓")
					{
						bShootDirRight = bFaceRight;
					}
					preActName = actSys.curAct.name;
				}

				//架弓時 面向一向.
				if( actSys.curAct.name == "架弓")
				{
					bFaceRight = bShootDirRight;
				}
			}

			// Runs only while fallPhysic is not in work, so init is not called again during a
			// running fall.
			if ( unitAttr.bDead && !fallPhysic.bInWork)
			{
				aniBreak.show(true);
				aniBreak.setPos(pos);
				fallPhysic.init(aniBreak, -400f, 400f, 400, 800);
				aniBreak.show(false);
			}

			// The body GameObject is looked up on the first afterWork, and its visibility is
			// applied only from the next call on.
			if( goBody == null)
			{
				goBody = aniObj.getGO( "body");
			}
			else
			{
				bool bShow = (actSys.curAct.name != "地面/隱藏" && !unitAttr.bDead);
				goBody.SetActive( bShow);

				// The first act whose name lacks the ground marker ends the hidden phase and sets
				// defZ once.
				if ( bInHide && actSys.curAct.name.IndexOf( "地面") < 0)
				{
					bInHide = false;
					defZ = 0.5f;
				}

			}
			
			doSoftBlockX( vBlockObjID, info);
			oilBottleDelay -= info.timeInfo.timePass;


			// Every queued notify is popped each frame so none carries over; only "射擊Mid" creates
			// an arrow.
			AE_Notify notify = actSys.popNotify();
			while (notify != null)
			{
				if( notify.info == "射擊Mid")
				{
					Point boneBowPos = aniObj.getBonePosSpine("BowBone",false);
					FallArrow arrow = info.stage.createObj( SID.FALL_ARROW) as FallArrow;
					Hero h = info.stage.getMainObj() as Hero;
					// Horizontal speed is ±50 by facing. Vertical speed starts at 3 and adds three
					// times the height gap to the hero; a result beyond ±30 becomes ±50. Example:
					// hero 5 below gives 3 − 15 = −12; hero 12 below gives −33, set to −50; hero
					// 10 above gives 33, set to 50.
					Point speed = new Point( bFaceRight ? 50:-50, 3);
					if( h.pos.y < pos.y)
					{
						speed.y += (h.pos.y - pos.y) * 3;
						if( speed.y < -30)
						{
							speed.y = -50;
						}
					}
					else if( h.pos.y > pos.y)
					{
						speed.y += (h.pos.y - pos.y) * 3;
						if( speed.y > 30)
						{
							speed.y = 50;
						}
					}
					arrow.init( this, boneBowPos, speed);
					arrow.onEnterStage(info.stage);
				}
				notify = actSys.popNotify();
			}

		}

		public override void release()
		{
			base.release();
			aniBreak.release();
			fallPhysic.release();
		}
		
	}
}
