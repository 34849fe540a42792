/*
 * A ground monster set up with soft blocking, overlap queries and a life bar, driven by an AI
 * graph that targets monster targets. Each frame it pushes itself out of the listed objects along
 * x.
 */
using Talribex.AI;
namespace Night
{
	class TheForgottenAI : AIGraph
	{
		public TheForgottenAI() : base(SID.THE_FORGOTTEN)
		{
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3);
		}
	}

	public class TheForgotten : StageActObj
	{
		public TheForgotten()
		{
			// 一般
			defZ = 0.5f;


			filePathName = "Character/TheForgotten";

			softBlock = Talribex.Physic.PhysicObj.SOFT_BLOCK.SOFT;

			bUseInput = false;

			bNoWriteEditor = false;
			bNoAutoRelease = false;

			mRecordMode = RecordMode.NORMAL;

			// collide

			selfCollideBit = BIT.IDX.MONSTER;
			targetCollideBit = BIT.IDX.OVERLAP_INTERACTIVE | BIT.IDX.OVERLAP_ACTIVE;
			attackTargetFlag = (int)Talribex.ActSystem.ActObj.ATTACK_TARGET.CHARACTER;

			queryUnitAttr(false);

			queryActiveOverlapGroup();
			queryPassiveOverlap((int)BIT.IDX.OVERLAP_ACTIVE);

			addAIGraph(new TheForgottenAI());

			queryLifeBar();
		}

		public override void preWork(Talribex.SideScroller.StageInfo info)
		{
			base.preWork(info);

			var keyMan = info.keyMan;
		}

		//不可出現的地方
		static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };

		public override void afterWork(Talribex.SideScroller.StageInfo info)
		{
			base.afterWork(info);

			doSoftBlockX(vBlockObjID, info);
		}
	}
}
