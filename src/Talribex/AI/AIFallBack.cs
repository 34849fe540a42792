/*
 * Fall-back reaction with movement taken from the AI: once the subclass reports isEndAct, the rest
 * clock built with bounds 0.5 and 1.0 counts down, and endAIName starts when it ends.
 */
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Time;

using UnityEngine;

namespace Talribex.AI
{
	public abstract class AIFallBack : AIWork
	{
		RangeClock restTimer = new RangeClock(0.5f,1.0f);

		public AIFallBack(string _endAIName) : base(true)
		{
			endAIName = _endAIName;
		}
		public override void findAniBox(GameObject goBase)
		{
		}
		public override void onStart(AIData info)
		{
			restTimer.restart();
			info.selfObj.bAIControlMove = false;
		}
		public override void work(AIData info)
		{
			if( isEndAct(info) )
			{
				// The rest clock only advances on ticks where isEndAct is true.
				restTimer.work(info.timeInfo.timePass);
				if( restTimer.bEnd )
				{
					info.aiGraph.start(endAIName,info);
				}
			}
		}
		public abstract bool isEndAct( AIData info );
	}
}
