/*
 * Builds the slime monster: SlimeAI assembles an AI graph of patrol, chase, attack, hurt and death
 * works, and Slime's constructor sets collision bits, overlap groups, the AI graph and a life bar.
 * After the shared StageActObj afterWork, the slime soft-blocks the listed object IDs along X, and
 * getSlowRect reports its slime area from a named box on the model.
 */
using Talribex.AI;
using Talribex.SideScroller;
using UnityEngine;
using Rect = Talribex.Geometry.Rect;

namespace Night
{
	class SlimeAI : AIGraph
	{
		public SlimeAI() : base(SID.SLIME)
		{
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3);

			// 如果已經讀檔, 就不說明 ai 內容.
			if (_bReadFile)
			{
				return;
			}
			// Reached only when nothing was read from file, so loaded works are kept; clearAI
			// empties the graph before the five works are added.
			clearAI();
			addAIWork(new AIGroundPatrol("地面追擊"));
			addAIWork(new AIGroundChase("攻擊", "地面巡邏"));
			addAIWork(new AIAttack(true, "受傷", "地面追擊", new string[] { "攻擊" }));
			addAIWork(new AIHurt("地面追擊"));
			addAIWork(new AIDeath("死亡"));
		}
	}

	// 史萊姆: 黏液範圍 (getSlowRect) 內的英雄會變慢 (英雄那邊處理)
	public class Slime : StageActObj
	{
		const string SLOW_BOX_NAME = "slow";

		public Slime()
		{
			defZ = 0.5f;

			filePathName = "Character/Slime";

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

			addAIGraph(new SlimeAI());

			queryLifeBar();
		}

		// 黏液的範圍: 模型上的 slow 框, 沒有時是自己的範圍
		public Rect getSlowRect()
		{
			GameObject go = aniObj.getGO(SLOW_BOX_NAME);
			BoxCollider2D box = go == null ? null : go.GetComponent<BoxCollider2D>();
			// Falls back to rect when the model has no object named slow or that object has no
			// BoxCollider2D.
			return box != null ? new Rect(box) : rect;
		}

		static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };

		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);

			doSoftBlockX(vBlockObjID, info);
		}
	}
}
