/*
 * Plays the hit reaction for a StageActObj, and turns it first to face the object that hurt it
 * when bFaceHurtObj is set. The reaction counts as finished once the actor has left the 受傷 action.
 */
using Talribex.AI;

namespace Night
{
	//--------------------------------------
	//受傷

	public class AIHurt : Talribex.AI.AIHurt
	{
		public const string HURT_ACT_NAME = "受傷";

		public AIHurt(string _endAIName)
			: base(_endAIName)
		{
			name = "受傷";
		}

		override public void onStart(AIData info)
		{
			base.onStart(info);
			StageActObj obj = info.selfObj as StageActObj;
			if (obj != null)
			{
				if (bFaceHurtObj && hurtSelfObj != null)
				{
					obj.faceTo(hurtSelfObj);
				}
				// Passes null as the action name when the actor defines no 受傷 action.
				string actName = obj.actSys.getAction(HURT_ACT_NAME) != null ? HURT_ACT_NAME : null;
				obj.startActHurt(shiftXA, shiftXB, bHurtFront, hurt, actName, hurtTime);
			}
		}

		override public bool isHurtActEnd(AIData info)
		{
			return AIAct.isLeft(info, HURT_ACT_NAME);
		}
	}
}
