/*
 * Chases using the base class's logic and only picks the actions: it stands while waiting to
 * attack or when near or soft-blocked, and runs otherwise. With no target, it starts endAIName
 * instead.
 */
using Talribex.AI;

namespace Night
{
	//--------------------------------------
	//地面追擊 (舊): 跑向目標, 進入攻擊框後轉入攻擊的 AI; 沒有目標時回到 endAIName

	public class AIGroundChase : Talribex.AI.AIGroundChase
	{
		const string RUN_ACT_NAME = "跑步";
		const string STAND_ACT_NAME = "站立";

		public AIGroundChase(string _attackAIName, string _endAIName)
			: base(_attackAIName)
		{
			endAIName = _endAIName;
			name = AIGraph.GROUND_CHASE2_NAME;
		}

		override public void work(AIData info)
		{
			if (info.targetObj == null)
			{
				// Returning here keeps base.work from running without a target.
				info.aiGraph.start(endAIName, info);
				return;
			}
			base.work(info);
		}

		override public void onToWaitAttack(AIData info)
		{
			((StageActObj)info.selfObj).actSys.keepAct(STAND_ACT_NAME);
		}

		override public void onWaitNear(AIData info, bool bNear, bool bSoftBlockDelay)
		{
			((StageActObj)info.selfObj).actSys.keepAct(bNear || bSoftBlockDelay ? STAND_ACT_NAME : RUN_ACT_NAME);
		}
	}
}
