/*
 * When its attack is blocked, the object can turn to face whoever hurt it, plays the blocked
 * action while being pushed back by shiftX, and starts endAIName once that action is left.
 */
using Talribex.AI;

namespace Night
{
	//--------------------------------------
	//被格擋: 攻擊被英雄擋下, 被推開, 做完被格擋的動作後回到地面追擊

	public class AIBeBlock : Talribex.AI.AIBeBlock
	{
		const string BE_BLOCK_ACT_NAME = "被格擋";

		public AIBeBlock()
			: base(AIGraph.GROUND_CHASE2_NAME)
		{
			name = "被格擋";
		}

		override public void onStart(AIData info)
		{
			base.onStart(info);
			StageActObj obj = (StageActObj)info.selfObj;
			if (bFaceHurtObj && hurtSelfObj != null)
			{
				obj.faceTo(hurtSelfObj);
			}
			obj.actSys.startAct(BE_BLOCK_ACT_NAME);
			// The push runs opposite to the facing: facing right gives -shiftX.
			obj.addForce(obj.bFaceRight ? -shiftX : shiftX, 0);
		}

		override public void work(AIData info)
		{
			if (AIAct.isLeft(info, BE_BLOCK_ACT_NAME))
			{
				info.aiGraph.start(endAIName, info);
			}
		}
	}
}
