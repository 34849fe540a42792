/*
 * Healing act in two phases: INIT_LOOP calls onRegenTick each time the short regen clock ends
 * until the heal clock ends, then onDoEndAct starts the end act; in END the unit waits for
 * isActEnd before starting endAIName.
 */
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Time;
using UnityEngine;

namespace Talribex.AI
{
	public abstract class AIEatHeal : AIWork
	{
		Clock healClock = new Clock(2);
		Clock regenClock = new Clock(0.1f);
		enum MODE
		{
			INIT_LOOP,
			END,
		}
		private MODE mode;

		public AIEatHeal( string _endAIName ) : base(true)
		{
			endAIName = _endAIName;
		}

		//// method
		public override void findAniBox(GameObject goBase)
		{
		}
		public override void onStart( AIData info )
		{
			healClock.restart();
			regenClock.restart();
			mode = MODE.INIT_LOOP;
		}
		public override void work(AIData info)
		{
			switch(mode)
			{
				case MODE.INIT_LOOP:
					// Both clocks tick in the same frame, so a last regen tick can still fire on
					// the frame the loop ends.
					regenClock.work( info.timeInfo.timePass );
					if( regenClock.bEnd )
					{
						regenClock.restart();
						onRegenTick(info);
					}

					healClock.work( info.timeInfo.timePass ); 
					if( healClock.bEnd )
					{
						mode = MODE.END;
						onDoEndAct(info);
					}
				break;
				case MODE.END:
					if( isActEnd(info) )
					{
						info.aiGraph.start(endAIName,info);
					}
				break;
			}
		}
		public abstract void onRegenTick( AIData info );
		public abstract bool isActEnd( AIData info );
		public abstract void onDoEndAct( AIData info );
	}
}
