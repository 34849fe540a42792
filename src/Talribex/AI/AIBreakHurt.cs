/*
 * Hurt reaction that takes movement away from the AI and, on each tick, starts endAIName once the
 * subclass reports through isSummonActEnd that its act has finished.
 */
using Talribex.SideScroller;

using UnityEngine;

namespace Talribex.AI
{
	public abstract class AIBreakHurt : AIWork
	{
		public AIBreakHurt(string _endAIName) : base(true)
		{
			endAIName = _endAIName;
		}

		public override void findAniBox(GameObject goBase)
		{
		}
		public override void onStart(AIData info)
		{
			info.selfObj.bAIControlMove = false;
		}
		public override void work(AIData info)
		{
			if( isSummonActEnd(info) )
			{
				info.aiGraph.start(endAIName,info);
			}
		}
		public abstract bool isSummonActEnd( AIData info );
	}
}
