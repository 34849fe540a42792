/*
 * Drives an ambusher that loops its rest action from onStart and plays the fall action when toFall
 * is called. Once the actor has left that action, it switches mode to GROUND and starts the AI
 * named by endAIName on the same graph.
 */
using Talribex.AI;

namespace Night
{
	//--------------------------------------
	//空中埋伏: 休息到目標進入範圍, 落下後轉入下一個 AI

	public class AIHideAir : Talribex.AI.AIHideAir
	{
		string restActName;
		string fallActName;

		public AIHideAir(string _restActName, string _fallActName, string _endAIName)
		{
			restActName = _restActName;
			fallActName = _fallActName;
			endAIName = _endAIName;
			name = "空中埋伏";
		}

		override public void onStart(AIData info)
		{
			base.onStart(info);
			((StageActObj)info.selfObj).actSys.keepAct(restActName);
		}

		override public void toFall(AIData info)
		{
			((StageActObj)info.selfObj).actSys.startAct(fallActName);
		}

		override public void toGround(AIData info)
		{
			info.aiGraph.start(endAIName, info);
		}

		override public void work(AIData info)
		{
			base.work(info);
			// Polled after base.work on every call; the mode check means toGround runs only once,
			// because mode is GROUND afterward.
			if (mode == MODE.FALL)
			{
				if (AIAct.isLeft(info, fallActName))
				{
					mode = MODE.GROUND;
					toGround(info);
				}
			}
		}
	}
}
