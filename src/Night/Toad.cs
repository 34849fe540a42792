/*
 * A boss toad whose static mode is shared with other code. mode is DEF while the current action's
 * name starts with the defend name and NORMAL otherwise. It becomes INSIDE once the action system
 * pops the swallow notify. Once INSIDE, afterWork stops changing mode, so only code outside this
 * class can set it back.
 */
using Talribex.AI;
using Talribex.SideScroller;

namespace Night
{
	class ToadAI : AIGraph
	{
		public ToadAI() : base(SID.TOAD)
		{
			bRetreatIfBossFight = false;
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3f);
		}
	}

	// 大蟾蜍 (外面): 防禦時才會被法術打到; 把英雄吞進肚子後, 改成肚子裡的砲台與身體能被法術打到
	public class Toad : StageActObj
	{
		public enum MODE
		{
			NORMAL,
			DEF,
			INSIDE,
		}

		// 整場頭目戰共用 (英雄重來時回到 NORMAL)
		public static MODE mode = MODE.NORMAL;

		const string DEF_ACT_NAME = "防禦";
		const string SWALLOW_NOTIFY = "吞入";

		public Toad()
		{
			bBoss = true;
			defZ = 0.5f;

			filePathName = "Character/Toad";

			softBlock = Talribex.Physic.PhysicObj.SOFT_BLOCK.HARD;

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

			addAIGraph(new ToadAI());
		}

		static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };

		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);

			// With no current action, both mode and the notify queue are left untouched this
			// frame.
			if (actSys.curAct != null && mode != MODE.INSIDE)
			{
				mode = actSys.curAct.name.StartsWith(DEF_ACT_NAME) ? MODE.DEF : MODE.NORMAL;

				// Every queued notify is popped, so notifies other than the swallow one are
				// discarded here.
				AE_Notify n = actSys.popNotify();
				while (n != null)
				{
					if (n.info == SWALLOW_NOTIFY)
					{
						mode = MODE.INSIDE;
					}
					n = actSys.popNotify();
				}
			}

			// The soft block against these SIDs runs every frame, whatever the mode.
			doSoftBlockX(vBlockObjID, info);
		}
	}
}
