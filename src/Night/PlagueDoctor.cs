/*
 * A monster actor throws fans of poison daggers at its AI target. Each frame, afterWork reads
 * every notify from the current action, and a "飛刀" notify queues a fan of daggers while a target
 * exists and the monster lives. It then advances the queued daggers and removes finished ones. A
 * hit adds poison based on the monster's attack.
 */
using System.Collections.Generic;
using Talribex.AI;
using Talribex.Geometry;
using Talribex.SideScroller;

namespace Night
{
	class PlagueDoctorAI : AIGraph
	{
		public PlagueDoctorAI() : base(SID.PLAGUE_DOCTOR)
		{
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3f);
		}
	}

	// 瘟疫醫生: 一次擲出一把接一把的毒刀, 打中的累積中毒
	public class PlagueDoctor : StageActObj
	{
		const int DAGGER_COUNT = 3;
		const float DAGGER_DELAY = 0.15f;
		const float DAGGER_SPREAD_Y = 1.0f;

		List<DaggerInfo> vDaggerInfo = new List<DaggerInfo>();

		public PlagueDoctor()
		{
			defZ = 0.5f;

			filePathName = "Character/PlagueDoctor";

			softBlock = Talribex.Physic.PhysicObj.SOFT_BLOCK.SOFT;

			bUseInput = false;

			bNoWriteEditor = false;
			bNoAutoRelease = false;

			mRecordMode = RecordMode.NORMAL;

			// collide

			selfCollideBit = BIT.IDX.MONSTER;
			targetCollideBit = BIT.IDX.OVERLAP_INTERACTIVE | BIT.IDX.OVERLAP_ACTIVE;
			attackTargetFlag = Talribex.ActSystem.AEInfo.TARGET_FLAG_ENEMY;

			queryUnitAttr(false);

			queryActiveOverlapGroup();
			queryPassiveOverlap((int)BIT.IDX.OVERLAP_ACTIVE);

			addAIGraph(new PlagueDoctorAI());

			queryLifeBar();
		}

		// 毒刀打中: 累積中毒, 量依自己的攻擊力
		void onDaggerHitTarget(StageObj so)
		{
			so.addAccuPoison(unitAttr.getMonsterATK(), 0);
		}

		// 對目標擲出一串刀, 一把比一把晚, 上下錯開
		void throwDaggers(StageObj target)
		{
			for (int i = 0; i < DAGGER_COUNT; i++)
			{
				Point toPos = target.centerPos;
				// The fan is centred on the target: with three daggers the offset factor is i
				// minus 1, giving y offsets of -1, 0 and +1.
				toPos.y += (i - (DAGGER_COUNT - 1) / 2.0f) * DAGGER_SPREAD_Y;
				// Each dagger starts 0.15 later than the previous one, so the delays are 0, 0.15
				// and 0.3.
				vDaggerInfo.Add(new DaggerInfo(this, DAGGER_DELAY * i, centerPos, toPos, bFaceRight, onDaggerHitTarget));
			}
		}

		//不可出現的地方
		static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };

		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);

			if (actSys.curAct != null)
			{
				// Reads notifies until one comes back null, so none are left for the next frame.
				AE_Notify n = actSys.popNotify();
				while (n != null)
				{
					if (n.info == "飛刀" && aiData.targetObj != null && !unitAttr.bDead)
					{
						throwDaggers((StageObj)aiData.targetObj);
					}
					n = actSys.popNotify();
				}
			}

			for (int i = 0; i < vDaggerInfo.Count; i++)
			{
				vDaggerInfo[i].work(info);
				if (vDaggerInfo[i].isEnd())
				{
					vDaggerInfo.RemoveAt(i);
					// Steps back after the removal so the dagger that shifted into slot i is not
					// skipped.
					i--;
				}
			}

			doSoftBlockX(vBlockObjID, info);
		}
	}
}
