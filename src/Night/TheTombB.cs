/*
 * A tomb that stands in for the keeper boss while the keeper is underground. It counts down six
 * seconds, then spawns TheKeeper at its own position and removes itself. The new keeper gets a
 * reference back to this tomb, which carries theKeeperRemainHP. TheTombBAI picks its target from
 * vTargetOfMonster.
 */
using Talribex.AI;
using Talribex.SideScroller;

namespace Night
{
	class TheTombBAI : AIGraph
	{
		public TheTombBAI() : base(SID.THE_TOMB_B)
		{
			bRetreatIfBossFight = false;
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3);
		}
	}

	// 巡墓人潛入地下後的墓: 待在墓上一陣子, 之後巡墓人帶著剩下的血量再出來
	public class TheTombB : StageActObj
	{
		public int theKeeperRemainHP;
		Talribex.Time.Clock stayClock = new Talribex.Time.Clock(6.0f);

		public TheTombB()
		{
			bBoss = true;
			bBeginBattle = true;

			defZ = 0.5f;

			filePathName = "Character/TheTombB";

			softBlock = Talribex.Physic.PhysicObj.SOFT_BLOCK.SOFT;

			bDisableFarCamera = true;
			bUseInput = false;

			bNoWriteEditor = true;
			bNoAutoRelease = false;

			mRecordMode = RecordMode.NORMAL;

			// collide

			selfCollideBit = BIT.IDX.MONSTER;
			targetCollideBit = BIT.IDX.OVERLAP_INTERACTIVE | BIT.IDX.OVERLAP_ACTIVE;
			attackTargetFlag = Talribex.ActSystem.AEInfo.TARGET_FLAG_ENEMY;

			queryUnitAttr(false);
			queryActiveOverlapGroup();
			queryPassiveOverlap((int)BIT.IDX.OVERLAP_ACTIVE);

			addAIGraph(new TheTombBAI());

			// The target is read from the current stage's main object once, at construction.
			aiData.targetObj = Game.theOne.curStage.getMainObj();
		}

		public override void onEnterStage(Stage stage)
		{
			base.onEnterStage(stage);
			bDisableFarCamera = true;
			// Entering the stage restarts the six-second stay, so the wait counts from entry.
			stayClock.restart();
		}

		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);

			// Once deletion is set the spawn below is skipped, so one tomb spawns at most one
			// keeper.
			if (bNeedDelete)
			{
				return;
			}
			stayClock.work(info.timeInfo.timePass);
			if (stayClock.bEnd)
			{
				// 巡墓人從墓出來, 帶著潛入前的血量
				TheKeeper theKeeper = (TheKeeper)info.stage.createObjNextFrame(SID.THE_KEEPER, pos);
				theKeeper.theTombB = this;
				bNeedDelete = true;
				aniObj.show(false);
			}
		}
	}
}
