/*
 * Plugs the hide and wake action names into the ground ambush. onStart loops the hide action,
 * toWake plays the wake action once, and isWakeEnd reports true once the actor has left that
 * action.
 */
using Talribex.AI;

namespace Night
{
	//--------------------------------------
	//地面埋伏: 藏在地下到目標進入範圍, 爬出後轉入下一個 AI

	public class AIHideGround : Talribex.AI.AIHideGround
	{
		string hideActName;
		string wakeActName;

		public AIHideGround(string _hideActName, string _wakeActName, string _endAIName)
		{
			hideActName = _hideActName;
			wakeActName = _wakeActName;
			endAIName = _endAIName;
			name = "地面埋伏";
		}

		override public void onStart(AIData info)
		{
			base.onStart(info);
			((StageActObj)info.selfObj).actSys.keepAct(hideActName);
		}

		override public void toWake(AIData info)
		{
			((StageActObj)info.selfObj).actSys.startAct(wakeActName);
		}

		override public bool isWakeEnd(AIData info)
		{
			return AIAct.isLeft(info, wakeActName);
		}
	}
}
