/*
 * Runs one attack, then rests and repeats while the target stays inside the child box named
 * "attack". The subclass reports through isAttackEnd when the attack act is over; after the rest
 * clock ends the unit either restarts the attack through onStart or hands control to endAIName, as
 * it also does whenever the target is lost.
 */
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Time;
using UnityEngine;

namespace Talribex.AI
{
	public abstract class AIAttack : AIWork
	{
		BoxCollider2D boxAttack;
		public RangeClock restClock = new RangeClock(0.1f, 0.3f);
		public bool bCheckMissStop;
		private MODE mode;
		protected string aiNameHurtAtEnd;
		enum MODE
		{
			ATTACK,
			REST,
		};
		//// method

		protected AIAttack(bool _bMissStop, string _aiNameHurtAtEnd) : base(true)
		{
			bCheckMissStop = _bMissStop;
			aiNameHurtAtEnd = _aiNameHurtAtEnd;
		}

		public override void findAniBox(GameObject goBase)
		{
			boxAttack = UnityUtility.findComponentR<BoxCollider2D>( goBase, "attack" );
		}
		public override void onStart(AIData info)
		{
			mode = MODE.ATTACK;
		}

		private bool isTargetInAttackRect( AIData info )
		{
			// A null target counts as inside, and without an attack box the target never does.
			if(info.targetObj == null)
				return true;
			if( boxAttack != null )
			{
				var bxAttack = new Talribex.Geometry.Rect(boxAttack);
				return bxAttack.isOverlap(info.targetObj.rect);
			}
			return false;
		}
		public override void work(AIData info)
		{
			if(info.targetObj == null)
			{
				info.aiGraph.start(endAIName,info);
				return;
			}
			switch(mode)
			{
				case MODE.ATTACK:
					if( isAttackEnd(info) )
					{
						mode = MODE.REST; 
						restClock.restart(); 
					}
				break;
				case MODE.REST:
					restClock.work(info.timeInfo.timePass);
					if( restClock.bEnd )
					{
						if( isTargetInAttackRect(info) )
						{
							// onStart only resets mode to ATTACK, which begins the next attack.
							onStart(info);
						}else
						{
							info.aiGraph.start(endAIName,info);
						}
					}
				break;
			}
		}
		public abstract bool isAttackEnd( AIData info );
	}
}
