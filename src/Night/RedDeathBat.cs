/*
 * A flying death-bat enemy set up like RedBat: gravity is off, water-surface checks are off, and a
 * BatCharm helper is updated after the base class. attackDelay is restarted on every hit and,
 * while the bat lives, passed each frame to Bat.DoFlyAttack.
 */
using UnityEngine;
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
	public class RedDeathBat : StageActObj
	{
		public BatCharm batCharm;
		static int[] vBlockObjID = new int[0] {};

		Clock attackDelay = new Clock(2.0f);

		public RedDeathBat()
		{
			defZ = 0.5f;
			// Water-surface checks are turned off for this bat; RedBat does not set this field.
			bCheckWaterSurface = false;
			gravityScale = 0;
			filePathName = "Character/RedDeathBat";
			softBlock = PhysicObj.SOFT_BLOCK.SOFT;
			bUseInput = false;
			bNoWriteEditor = false;
			bNoAutoRelease = false;
			mRecordMode = RecordMode.NORMAL;

			selfCollideBit = 8;
			targetCollideBit = 0;
			attackTargetFlag = 1;

			queryUnitAttr(false);
			queryActiveOverlapGroup();
			queryPassiveOverlap(4);
			addAIGraph( new RedDeathBatAI());

			queryLifeBar();

			// Starts in the ended state, and only _beHitAI restarts it.
			attackDelay.setEnd();

			batCharm = new BatCharm( this);
		}

		

		public override void _beHitAI( StageObj activeObj, AE_Overlap.HURT hurtType, Point force, float hurtTime, int attackDamageGate, bool bHurtFront)
		{
			// The as cast yields null if the work under this name is not an AIAirRush, and the
			// stop call is then skipped.
			AIAirRush rush = aiGraph.getAIWork( "空中衝撞") as AIAirRush;
			if (rush != null)
			{
				rush.onBeHitStop();	
			}
			base._beHitAI( activeObj, hurtType, force, hurtTime, attackDamageGate, bHurtFront);
			attackDelay.restart();
		}


		public override void preWork(StageInfo info)
		{
			base.preWork(info);
			batCharm.preWork(info);
		}

		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);
			batCharm.afterWork(info);
			if( unitAttr.bDead)
			{
				targetCollideBit = 5;
				buffEffectman.release();
				return;
			}

			// These are reset every live frame. The dead branch above sets targetCollideBit to 5
			// and returns before this point.
			gravityScale = 0;
			targetCollideBit = 0;
			Bat.DoFlyAttack( this, attackDelay, info);
		}
	}
}
