/*
 * Sets up a gravity-free flying enemy with a soft block, an AI graph, a life bar and a BatCharm
 * helper that follows preWork and afterWork. Being hit stops the "空中衝撞" AI work and restarts the
 * attack delay. On each living afterWork, gravity and target collision bits are zeroed again and
 * the attack goes to Bat.DoFlyAttack. Once dead, its target bits become 1 | 4 and its buff effects
 * are released.
 */
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.ActSystem;
using Talribex.AI;

namespace Night
{
	////////////////////////////////////////////////////////////////////////////////

	public class DeathBat : StageActObj
	{
		public BatCharm batCharm;

		private Talribex.Time.Clock attackDelay = new Talribex.Time.Clock(2f);

		private static int[] vBlockObjID = new int[] {};

		public DeathBat()
		{
			defZ = 0.5f;
			bCheckWaterSurface = false;
			gravityScale = 0;
			
			filePathName = "Character/DeathBat";
			softBlock = PhysicObj.SOFT_BLOCK.SOFT;

			bUseInput		= false;//		玩家是否控制此物件
			bNoWriteEditor  = false;//		React Editor中是否不顯示此物件
			bNoAutoRelease	= false;//		不自動化物件釋放

			mRecordMode = StageObj.RecordMode.NORMAL;

			selfCollideBit = 1<<3;	//	自身碰撞特性
			targetCollideBit = 0;//		對何種碰撞特性起作用

			attackTargetFlag = 1;	//攻擊那一個陣營

			queryUnitAttr( false );
			queryActiveOverlapGroup();
			queryPassiveOverlap(4);	//4 參考SID.cs OVERLAP
			
			addAIGraph( new DeathBatAI() );
			queryLifeBar();

			// The delay starts already ended, so it does not hold back the first attack; only a
			// hit restarts it.
			attackDelay.setEnd();

			batCharm = new BatCharm(this);

		}

		override public void _beHitAI(StageObj activeObj, AE_Overlap.HURT hurtType, Point force, float hurtTime, int attackDamageGate, 
										bool bHurtFront)
		{
			// The air rush work is looked up by name, and the null check skips stopping it when
			// the graph has no work by that name.
			AIAirRush airAttack=aiGraph.getAIWork("空中衝撞") as AIAirRush;
			if (airAttack != null)
			{
				airAttack.onBeHitStop();
			}

			base._beHitAI(activeObj, hurtType, force, hurtTime, attackDamageGate, bHurtFront);
			attackDelay.restart();
		}

		override public void preWork(StageInfo info)
		{
			base.preWork( info );
			batCharm.preWork(info);
		}

		override public void afterWork( StageInfo info )
		{
			base.afterWork( info );

			batCharm.afterWork(info);
			if (unitAttr.bDead)
			{
				targetCollideBit = 1 | 4;
				buffEffectman.release();
				return;
			}
			
			// These are reapplied every living frame, so whatever base.afterWork or hit handling
			// changed is undone before the attack step.
			gravityScale = 0;
			targetCollideBit = 0;

			Bat.DoFlyAttack(this,attackDelay,info);
		}
	
	}//end of DeathBat

}//namespace Night
