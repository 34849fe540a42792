/*
 * Builds the red shield skeleton's AI graph. Target rules are always set, but only when _bReadFile
 * is false are the works rebuilt: ground hiding, patrol, hurt, parry, a chase with near and far
 * box actions and two fake retreats, then death, guard-break hurt and execution.
 */
using UnityEngine;

using Talribex.AI;
using SID_PARAM = ActiveObjectParam.SID_INFO_PARAM_ENUM;



namespace Night
{
	class RedSkeletonShieldAI:AIGraph
	{
		public RedSkeletonShieldAI():base(SID.RED_SKELETON_SHIELD)
		{
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3f);
			// 如果已經讀檔, 就不說明 ai 內容.
			if (_bReadFile)
				return;
			clearAI();


			AIHideGround hide = new AIHideGround( "地面/隱藏", "地面/爬出", "地面追擊");
			
			addAIWork( hide);

			AIGroundPatrol gPatrol = new AIGroundPatrol("地面追擊");
			gPatrol.setRange( 2, 2);
			addAIWork( gPatrol);
			AIHurt hurt = new AIHurt("地面追擊");
			addAIWork( hurt);
			AIParry parry = new AIParry("地面追擊");
			addAIWork( parry);

			AIGroundChase2 chase = new AIGroundChase2(true);
			addAIWork( chase);
			// The near box actions follow. The first and fourth share one name but play different
			// act lists.
			chase.addBoxAction( null, "近身矛攻擊上", null, new string[]{"矛攻擊上"}, 0, 0.5f, 2.5f);
			chase.addBoxAction( null, "近身矛攻擊下", null, new string[]{"矛攻擊下"}, 1, 2.5f, 3.5f);
			chase.addBoxAction( null, "近身盾攻擊", null, new string[]{"盾攻擊"}, 1, 3.5f, 5);
			chase.addBoxAction( null, "近身矛攻擊上", null, new string[]{"三連砍"}, 1, 3.5f, 5);

			// The far box actions reuse the spear acts with other numbers.
			chase.addBoxAction( null, "遠距矛攻擊上", null, new string[]{"矛攻擊上"}, 0, 0.5f, 5.5f);
			chase.addBoxAction( null, "遠距矛攻擊下", null, new string[]{"矛攻擊下"}, 1, 2.5f, 4.5f);

			// Both retreats play "走路/向後", which is also one of the acts where RedSkeletonShield
			// lowers front damage to 0.6.
			chase.addFakeRetreat( "近身後退", null, new string[]{ "走路/向後"}, 0, 1.5f, 4, 1, 2);
			chase.addFakeRetreat( "遠距後退", null, new string[]{ "走路/向後"}, 0, 1.5f, 3, 0.5f, 1);
			
			addAIWork( new AIHurt("地面追擊"));
			addAIWork( new AIDeath(null));


			addAIWork( new AIBreakHurt("地面追擊", "受傷/破防"));

			AIExecution exec = new AIExecution("地面追擊");
			addAIWork( exec);
		}
	}
}
