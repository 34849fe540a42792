/*
 * Defines the corpse slave monster and its AI graph of patrol, chase, attack, hurt and death
 * nodes, which hand control to each other by name. The actor collides as a monster and attacks
 * enemies. After each frame it is soft-blocked on x against the object IDs in vBlockObjID.
 */
using Talribex.AI;
using Talribex.SideScroller;

namespace Night
{
	class CorpseSlaveAI : AIGraph
	{
		public CorpseSlaveAI() : base(SID.CORPSE_SLAVE)
		{
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3);

			// 如果已經讀檔, 就不說明 ai 內容.
			if (_bReadFile)
			{
				return;
			}
			// Nodes link by name strings, so 地面巡邏 and 受傷 used here must match the names that
			// AIGroundPatrol and AIHurt set on themselves.
			clearAI();
			addAIWork(new AIGroundPatrol("地面追擊"));
			addAIWork(new AIGroundChase("攻擊", "地面巡邏"));
			addAIWork(new AIAttack(true, "受傷", "地面追擊", new string[] { "攻擊" }));
			addAIWork(new AIHurt("地面追擊"));
			addAIWork(new AIDeath("死亡"));
		}
	}

	// 屍奴: 墓地的小兵, 也會被巡墓人之墓召喚出來
	public class CorpseSlave : StageActObj
	{
		// 被召喚出來的: 巡墓人倒下時一起倒下
		public bool bSummon;

		public CorpseSlave()
		{
			defZ = 0.5f;

			filePathName = "Character/CorpseSlave";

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

			addAIGraph(new CorpseSlaveAI());

			queryLifeBar();
		}

		//不可出現的地方
		static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };

		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);

			// Runs after base.afterWork, so the soft block works on the position reached this
			// frame.
			doSoftBlockX(vBlockObjID, info);
		}
	}
}
