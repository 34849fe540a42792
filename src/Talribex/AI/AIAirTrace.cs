/*
 * Base for an air chase that calls the subclass's onTrace on every tick once the rush delay has
 * run out after start; ticks without a target do nothing, and the delay does not advance during
 * them.
 */
using UnityEngine;
using Talribex.Geometry;


namespace Talribex.AI
{
	using Talribex.Time;
	using Talribex.SideScroller;

	public abstract class AIAirTrace : AIWork
	{
		RangeClock rushDelay = new RangeClock(2,2.5f);
		public abstract void onTrace( AIData info );
		//// method

		protected AIAirTrace() : base(true)
		{
		}

		public override void findAniBox(GameObject goBase)
		{
		}
		public override void onStart(AIData info)
		{
			info.selfObj.bAIControlMove = true;
			rushDelay.restart();
		}

		public override void work(AIData info)
		{
			if( info.targetObj == null )
			{
				return;
			}
			rushDelay.work(info.timeInfo.timePass);
			if( rushDelay.bEnd )
			{
				onTrace(info);
			}
		}
	}
}
