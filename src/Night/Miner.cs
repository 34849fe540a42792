/*
 * Defines the miner enemy, its default AI graph, and the blast it shares with MinerExplode. Once
 * HP falls below 30%, the miner turns off its AI and starts 自爆, if that act exists. When an act
 * then raises the 爆炸 notify, MinerBlast damages a hero inside the effect and the miner's HP is set
 * to 0. bSelfExplode limits the switch to once per life and is cleared in resetStatusPos.
 */
using Talribex.AI;
using Talribex.Effect;
using Talribex.SideScroller;

namespace Night
{
	class MinerAI : AIGraph
	{
		public MinerAI() : base(SID.MINER)
		{
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3);

			// 如果已經讀檔, 就不說明 ai 內容.
			if (_bReadFile)
			{
				return;
			}
			clearAI();
			addAIWork(new AIGroundPatrol("地面追擊"));
			addAIWork(new AIGroundChase("攻擊", "地面巡邏"));
			addAIWork(new AIAttack(true, "受傷", "地面追擊", new string[] { "攻擊" }));
			addAIWork(new AIHurt("地面追擊"));
			addAIWork(new AIExecution("地面追擊"));
			addAIWork(new AIDeath("死亡"));
		}
	}

	// 礦工: 血少時點燃炸藥自爆 (自爆中不能被處決的法術拉走), 可被處決
	public class Miner : StageActObj
	{
		const string SELF_EXPLODE_ACT_NAME = "自爆";
		const string EXPLODE_NOTIFY = "爆炸";
		const float SELF_EXPLODE_HP_RATE = 0.3f;

		bool bSelfExplode;

		public Miner()
		{
			defZ = 0.5f;

			filePathName = "Character/Miner";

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

			addAIGraph(new MinerAI());

			queryLifeBar();
		}

		public override void resetStatusPos()
		{
			base.resetStatusPos();
			bSelfExplode = false;
		}

		static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };

		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);

			if (actSys.curAct != null && !unitAttr.bDead)
			{
				// The test is strict less-than: with max HP 100, HP 29 (rate 0.29) triggers and HP
				// 30 (rate 0.3) does not.
				if (!bSelfExplode && unitAttr.HP.rate < SELF_EXPLODE_HP_RATE && actSys.getAction(SELF_EXPLODE_ACT_NAME) != null)
				{
					bSelfExplode = true;
					enableAI(false);
					actSys.startAct(SELF_EXPLODE_ACT_NAME);
				}

				AE_Notify n = actSys.popNotify();
				while (n != null)
				{
					if (n.info == EXPLODE_NOTIFY)
					{
						MinerBlast.explode(this, "Effect/Enemies/Miner/Miner_Explode");
						// HP is zeroed right after the blast, so the miner dies by its own
						// explosion.
						unitAttr.HP.cur = 0;
					}
					n = actSys.popNotify();
				}
			}

			// Soft blocking against these object types runs every frame, even after death.
			doSoftBlockX(vBlockObjID, info);
		}
	}

	// 礦工炸藥的爆炸: 特效框內的英雄受自己攻擊力的傷害
	static class MinerBlast
	{
		public static void explode(StageActObj self, string effectPathName)
		{
			EffectInfo effect = EffectMan.AddEffectInternal(effectPathName, 1f, 3f, self.centerPos, -2f, EffectInfo.FLIP.NULL);
			// Only one hero is looked up, so at most one target takes damage, using the miner's
			// monster ATK.
			StageActObj target = ExtShot.findTarget(effect, self.centerPos, 3.0f, ExtShot.vHeroSID);
			if (target != null)
			{
				ExtShot.hit(effect, target, self, self.bFaceRight, self.unitAttr.getMonsterATK(), -1);
			}
		}
	}
}
