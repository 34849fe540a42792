/*
 * Builds the red sword skeleton's AI graph. Target rules are always set, but only when _bReadFile
 * is false are the works rebuilt: ground hiding, a chase with box actions, fake retreats and a
 * summon action, then hurt, death, execution, dodge, summon and block handling.
 */
using UnityEngine;

using Talribex.AI;
using SID_PARAM = ActiveObjectParam.SID_INFO_PARAM_ENUM;



namespace Night
{
	class RedSkeletonSwordAI:AIGraph
	{
		public RedSkeletonSwordAI():base(SID.RED_SKELETON_SWORD)
		{
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3f);
			// 如果已經讀檔, 就不說明 ai 內容.
			if (_bReadFile)
				return;
			clearAI();


			AIHideGround hide = new AIHideGround( "地面/隱藏", "地面/爬出", "地面追擊");
			
			addAIWork( hide);

			AIGroundChase2 chase = new AIGroundChase2(true);
			addAIWork( chase);

			chase.addBoxAction( null, "近身三段", null, new string[]{"刀攻擊1"}, 0, 0.5f, 2.5f);
			chase.addBoxAction( null, "近身大砍", null, new string[]{"大砍"}, 1, 1.5f, 5.5f);
			chase.addBoxAction( null, "遠距大砍", null, new string[]{"大砍"}, 0, 2.5f, 6.5f);

			chase.addFakeRetreat( "隨機後退", null, new string[]{ "走路/向後"}, 1, 4, 6, 1, 2);
			chase.addFakeRetreat( "隨機暫停", null, new string[]{ "站立/警戒"}, 3, 4, 9, 1, 2);

			// This box action plays "吼叫", the same act name that AISummon below is given.
			chase.addBoxAction( null, "招喚同伴", "招喚", new string[]{"吼叫"}, 0, 0.5f, 30);

			addAIWork( new AIHurt("地面追擊"));
			addAIWork( new AIDeath(null));

			
			AIExecution exec = new AIExecution("地面追擊");
			addAIWork( exec);

			AIDodge dodge = new AIDodge( "地面追擊", 1, 4);
			// actDodgeName is set on the dodge work after construction and before it is added.
			dodge.actDodgeName = "閃躲攻擊";
			addAIWork( dodge);

			AISummon summon = new AISummon( "地面追擊", "吼叫", 2);
			addAIWork( summon);
			addAIWork( new AIBeBlock());
		}
	}
}
