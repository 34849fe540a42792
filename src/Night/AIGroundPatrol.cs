/*
 * Adapts the shared ground patrol to a StageActObj by turning its move, wait and alert callbacks
 * into looped actions or a turn toward the target, and stores the name of the AI to start next.
 */
using Talribex.AI;

namespace Night
{
	//--------------------------------------
	//地面巡邏: 來回走動, 看到目標就轉入下一個 AI

	public class AIGroundPatrol : Talribex.AI.AIGroundPatrol
	{
		string moveActName = "走路";
		string waitActName = "站立";

		public AIGroundPatrol(string _endAIName)
		{
			endAIName = _endAIName;
			name = "地面巡邏";
		}

		override public void onToMove(AIData info)
		{
			StageActObj obj = (StageActObj)info.selfObj;
			// Uses the 跑步 action when the actor has no action named by moveActName.
			obj.actSys.keepAct(obj.actSys.getAction(moveActName) != null ? moveActName : "跑步");
		}

		override public void onToWait(AIData info)
		{
			((StageActObj)info.selfObj).actSys.keepAct(waitActName);
		}

		override public void onToAlert(AIData info)
		{
			info.selfObj.faceTo(info.targetObj);
		}
	}
}
