/*
 * State machine for being executed: onStart enters INIT and restarts the dizzy timer, and each
 * tick either waits out the timer or asks the subclass whether its hurt or auto-dizzy act has
 * ended before starting endAIName. Subclasses move the unit into the other states through the
 * protected state field.
 */
using Talribex.Time;
using Talribex.SideScroller;

using UnityEngine;

namespace Talribex.AI
{
	public abstract class AIExecution : AIWork
	{
		protected Clock dizzyTimer = new Clock(1);
		protected enum STATE
		{
			INIT,
			AUTO_DIZZY,
			DIZZY,
			HURT,
			DEATH,
		}
		protected STATE state;

		//// method
		public AIExecution(string _endAIName) : base(true)
		{
			endAIName = _endAIName;
		}
		public void setDizzyTime( float time )
		{
			// The new length stays for later starts, since onStart only restarts the timer.
			dizzyTimer.setMax(time);
			dizzyTimer.restart();
		}
		public override void findAniBox(GameObject goBase)
		{
		}
		public override void onStart(AIData info)
		{
			info.selfObj.bAIControlMove = true;
			state = STATE.INIT;
			dizzyTimer.restart();
		}
		public override void work(AIData info)
		{
			switch(state)
			{
				case STATE.AUTO_DIZZY:
				if(this.isAutoDizzyEnd(info))
				{
					state = STATE.DIZZY;
				}
				break;
				case STATE.INIT:
					// INIT counts real unscaled frame time, unlike DIZZY, which uses the AI's own
					// time step.
					dizzyTimer.work(UnityEngine.Time.unscaledDeltaTime);
					if(dizzyTimer.bEnd)
						info.aiGraph.start(endAIName,info);
				break;
				case STATE.DIZZY:
					dizzyTimer.work(info.timeInfo.timePass);
					if(dizzyTimer.bEnd)
						info.aiGraph.start(endAIName,info);
				break;
				case STATE.HURT:
				if(this.isHurtEnd(info) )
				{
					info.aiGraph.start(endAIName,info);
				}
				break;
			}
		}
		public abstract bool isHurtEnd( AIData info );
		public abstract bool isAutoDizzyEnd( AIData info );
	}
}
