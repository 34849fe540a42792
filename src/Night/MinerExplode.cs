/*
 * Defines the buried exploding miner and its default AI graph. Each reset restarts the AI at 地面埋伏.
 * The AI chases and attacks with 自爆, and when an act raises the 爆炸 notify, the shared
 * MinerBlast.explode damages a hero in the effect and HP is set to 0. Unlike Miner, there is no HP
 * threshold.
 */
using Talribex.AI;
using Talribex.SideScroller;

namespace Night
{
	class MinerExplodeAI : AIGraph
	{
		public MinerExplodeAI() : base(SID.MINER_EXPLODE)
		{
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3);

			// 如果已經讀檔, 就不說明 ai 內容.
			if (_bReadFile)
			{
				return;
			}
			clearAI();
			addAIWork(new AIHideGround("地面/隱藏", "地面/爬出", "地面追擊"));
			addAIWork(new AIGroundChase("自爆", "地面埋伏"));
			addAIWork(new AIAttack(false, "受傷", "地面追擊", new string[] { "自爆" }));
			addAIWork(new AIHurt("地面追擊"));
			addAIWork(new AIDeath("死亡"));
		}
	}

	// 自爆礦工: 埋在地下, 英雄走近就爬出來衝過去自爆
	public class MinerExplode : StageActObj
	{
		const string EXPLODE_NOTIFY = "爆炸";

		public MinerExplode()
		{
			defZ = 0.5f;

			filePathName = "Character/MinerExplode";

			softBlock = Talribex.Physic.PhysicObj.SOFT_BLOCK.SOFT;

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

			addAIGraph(new MinerExplodeAI());

			queryLifeBar();
		}

		public override void resetStatusPos()
		{
			base.resetStatusPos();
			// Every reset starts the AI graph at the 地面埋伏 node, whatever state it was in before.
			aiGraph.start("地面埋伏", aiData);
		}

		static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };

		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);

			if (actSys.curAct != null && !unitAttr.bDead)
			{
				AE_Notify n = actSys.popNotify();
				while (n != null)
				{
					if (n.info == EXPLODE_NOTIFY)
					{
						MinerBlast.explode(this, "Effect/Enemies/Miner/Miner_Explode");
						// Zeroing HP after the blast ends this unit with its own explosion.
						unitAttr.HP.cur = 0;
					}
					n = actSys.popNotify();
				}
			}

			doSoftBlockX(vBlockObjID, info);
		}
	}
}
