/*
 * Starts actDodgeName on start and tells the base class the dodge is over once that action is
 * left; when to dodge comes from the counters given to the base.
 */
using Talribex.AI;

namespace Night
{
	//--------------------------------------
	//閃避: 每被打幾次就閃避一次

	public class AIDodge : Talribex.AI.AIDodge
	{
		public string actDodgeName = "閃避";

		public AIDodge(string _endAIName, int _counterMin, int _counterMax)
			: base(_endAIName, _counterMin, _counterMax)
		{
			name = "閃避";
		}

		override public void onStart(AIData info)
		{
			base.onStart(info);
			((StageActObj)info.selfObj).actSys.startAct(actDodgeName);
		}

		override public bool isActEnd(AIData info)
		{
			return AIAct.isLeft(info, actDodgeName);
		}
	}
}
