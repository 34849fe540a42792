/*
 * Tells the base class the knock-back has ended once the object leaves that action.
 */
using Talribex.AI;

namespace Night
{
	//--------------------------------------
	//擊飛: 等擊飛的動作做完, 休息後轉入下一個 AI

	public class AIFallBack : Talribex.AI.AIFallBack
	{
		const string FALL_BACK_ACT_NAME = "擊飛";

		public AIFallBack(string _endAIName)
			: base(_endAIName)
		{
			name = "擊飛";
		}

		override public bool isEndAct(AIData info)
		{
			return AIAct.isLeft(info, FALL_BACK_ACT_NAME);
		}
	}
}
