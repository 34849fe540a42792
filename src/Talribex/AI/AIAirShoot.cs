/*
 * Fires bursts while a target is inside the child box named "shoot": after an initial delay it
 * calls onShoot up to maxShoot times, spaced by eachDelay, then waits out the rest of the round
 * before starting over. Losing the target resets the whole cycle.
 */
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Time;
using UnityEngine;

namespace Talribex.AI
{
	public abstract class AIAirShoot : AIWork
	{
		BoxCollider2D boxDetectFall;
		protected int maxShoot = 3;
		private Clock initClock = new Clock(0);
		private Clock shootClock = new Clock(0.3f);
		private Clock roundClock = new Clock(3f);
		protected int curShoot;

		public AIAirShoot( int _maxShoot, float initDelay, float eachDelay, float roundTime ) : base(true)
		{
			maxShoot = _maxShoot;
			initClock.set(initDelay);
			shootClock.set(eachDelay);
			// Marking the shot clock ended lets the first shot fire as soon as the initial delay
			// is over.
			shootClock.setEnd();
			// The round clock covers only what is left of roundTime; e.g. 3 shots, initDelay 0.5,
			// eachDelay 0.3 and roundTime 3 give 3 - 0.5 - 0.9 = 1.6.
			roundClock.set(roundTime-initDelay-eachDelay*maxShoot);
		}

		public override void findAniBox( GameObject goBase )
		{
			boxDetectFall = UnityUtility.findComponentR<BoxCollider2D>( goBase, "shoot" );
		}

		public override void onStart(AIData info)
		{
			info.selfObj.bAIControlMove = true;
			curShoot = 0;
			initClock.restart();
		}
		public override void work(AIData info)
		{
			// The target is cleared and looked up again in the shoot box on every tick.
			info.targetObj = null;
			info._findTargetBox(boxDetectFall);
			if( info.targetObj == null )
			{
				curShoot = 0;
				initClock.restart();
				shootClock.setEnd();
				roundClock.restart();
				return;
			}
			initClock.work(info.timeInfo.timePass);
			if( !initClock.bEnd ) return;

			shootClock.work( info.timeInfo.timePass );
			if(shootClock.bEnd)
			{
				if( curShoot < maxShoot )
				{
					shootClock.restart();
					this.onShoot(info);
					curShoot ++;
				}else
				{
					roundClock.work(info.timeInfo.timePass);
					if( roundClock.bEnd )
					{
						curShoot = 0;
						shootClock.setEnd();
						roundClock.restart();
						initClock.restart();
					}
				}
			}
		}
		public abstract void onShoot( AIData info );
	}
}
