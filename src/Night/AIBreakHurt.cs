/*
 * Plays the given break action on start, and reports the summoned action ended once the object has
 * left breakActName, so the base class can move on.
 */
using Talribex.AI;

namespace Night
{
	//--------------------------------------
	//破防受傷: 做完破防的動作後轉入下一個 AI

	public class AIBreakHurt : Talribex.AI.AIBreakHurt
	{
		string breakActName;

		public AIBreakHurt(string _endAIName, string _breakActName)
			: base(_endAIName)
		{
			breakActName = _breakActName;
			name = "破防";
		}

		override public void onStart(AIData info)
		{
			base.onStart(info);
			((StageActObj)info.selfObj).actSys.startAct(breakActName);
		}

		override public bool isSummonActEnd(AIData info)
		{
			return AIAct.isLeft(info, breakActName);
		}
	}
}
