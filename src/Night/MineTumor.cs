/*
 * Defines a stationary boss and its AI graph. The boss switches its AI off every frame until
 * beginBattle opens the boss window. It fires a fan of fireballs at the stage's main object
 * whenever its current act raises the 火球 notify. On death it plays 死亡, turns AI off, closes the
 * boss window and sets the script variable 作戰中 to false.
 */
using Talribex.AI;
using Talribex.Geometry;
using Talribex.SideScroller;

namespace Night
{
	class MineTumorAI : AIGraph
	{
		public MineTumorAI() : base(SID.MINE_TUMOR)
		{
			bRetreatIfBossFight = false;
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3);
		}
	}

	// 礦坑肉瘤: 不會移動的頭目, 朝英雄噴出一排追蹤火球
	public class MineTumor : StageActObj
	{
		const string FIRE_NOTIFY = "火球";
		const int FIRE_BALL_COUNT = 3;
		const float FIRE_BALL_GAP_DEGREE = 15.0f;
		const float FIRE_BALL_SPEED = 8.0f;

		public MineTumor()
		{
			bBoss = true;
			bBeginBattle = false;

			defZ = 0.5f;

			filePathName = "Character/MineTumor";

			softBlock = Talribex.Physic.PhysicObj.SOFT_BLOCK.HARD;

			bDisableFarCamera = true;
			bUseInput = false;

			bNoWriteEditor = false;
			bNoAutoRelease = false;

			mRecordMode = RecordMode.NORMAL;

			selfCollideBit = BIT.IDX.MONSTER;
			targetCollideBit = BIT.IDX.OVERLAP_INTERACTIVE | BIT.IDX.OVERLAP_ACTIVE;
			attackTargetFlag = Talribex.ActSystem.AEInfo.TARGET_FLAG_ENEMY;

			queryUnitAttr(false);
			queryActiveOverlapGroup();
			queryPassiveOverlap((int)BIT.IDX.OVERLAP_ACTIVE);

			addAIGraph(new MineTumorAI());
		}

		public override void beginBattle()
		{
			base.beginBattle();
			bBeginBattle = true;
			Game.theOne.gameUI.openBossWnd(this);
		}

		public override bool onDeadNow()
		{
			base.onDeadNow();
			actSys.startAct("死亡");
			enableAI(false);
			Game.theOne.gameUI.closeBossWnd();
			Talribex.Script.ScriptVM.shareVT.setVar("作戰中", false);
			return true;
		}

		// 以朝英雄的角度為中心, 扇形噴出火球
		void shootFireBalls(StageObj target)
		{
			Point dir = new Point(centerPos, target.centerPos);
			float degree = Talribex.Math.getDegree(dir.x, dir.y);
			// The fan is centred on the aim. Aiming at 30° with 3 balls 15° apart gives begin = 30
			// - 15 × 2 / 2 = 15, so the balls fly at 15°, 30° and 45°.
			float begin = degree - FIRE_BALL_GAP_DEGREE * (FIRE_BALL_COUNT - 1) / 2;
			for (int i = 0; i < FIRE_BALL_COUNT; i++)
			{
				new FireBall(this, centerPos, begin + FIRE_BALL_GAP_DEGREE * i, FIRE_BALL_SPEED);
			}
		}

		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);

			// Until beginBattle sets bBeginBattle, AI is switched off again every frame.
			if (!bBeginBattle)
			{
				enableAI(false);
			}
			if (actSys.curAct != null && !unitAttr.bDead)
			{
				// All queued notifies are drained each frame; only FIRE_NOTIFY is acted on, once
				// per notify.
				AE_Notify n = actSys.popNotify();
				while (n != null)
				{
					if (n.info == FIRE_NOTIFY)
					{
						shootFireBalls((StageObj)info.stage.getMainObj());
					}
					n = actSys.popNotify();
				}
			}
		}
	}
}
