/*
 * Chases a target through the air and, once it is close enough, waits out an attack delay before
 * starting the attack AI named at construction. onStart rolls this run's distances and picks the
 * first mode, then work ticks a CHASE/WAIT_ATTACK state machine. An optional nearDelay must also
 * run out while near. A retreat AI, if set, takes over whenever the graph reports the target in
 * its retreat rect during start or chase. Subclasses get onWaitNear on each chase tick and
 * onToWaitAttack on entering the wait.
 */
using Talribex.SideScroller;
using Talribex.Time;
using UnityEngine;

namespace Talribex.AI
{
	public abstract class AIAirChase : AIWork
	{
		private RangeClock attackDelay = new RangeClock(0,0);
		public RangeClock nearDelay;
		private string attackAIName = "";
		private float farDistMin = 10.0f;
		private float farDistMax = 16.0f;
		private float xRangeMin = 6.0f;
		private float xRangeMax = 12.0f;
		protected enum MODE
		{
			CHASE,
			WAIT_ATTACK,
			WAIT_PRE_TREAT,
		}
		protected MODE mode;

		private float farDist;
		private float xRange;
		/// <summary>
		/// Gate before any range test can pass; it is restarted in onStart and ticked inside
		/// isTargetInAttackRange, so every range check advances it.
		/// </summary>
		private RangeClock waitRushTime = new RangeClock(0,3);
		private string aiRetreatName;
		//// method

		public abstract void onToWaitAttack( AIData info );
		public abstract void onWaitNear( AIData info, bool bNear );
		protected AIAirChase( string _attackAIName) : base(true)
		{
			attackAIName = _attackAIName;
		}
		public void setFarDist( float _farDistMin , float _farDistMax )
		{
			farDistMin = _farDistMin;
			farDistMax = _farDistMax;
		}
		public void setNearXRange( float _xRangeMin , float _xRangeMax )
		{
			xRangeMin = _xRangeMin;
			xRangeMax = _xRangeMax;
		}
		public override void findAniBox(GameObject goBase)
		{
		}
		public override void onStart(AIData info)
		{
			// Each start rolls fresh thresholds within the configured bounds, so successive chases
			// engage at different distances.
			farDist = UnityEngine.Random.Range( farDistMin , farDistMax );
			xRange = UnityEngine.Random.Range( xRangeMin , xRangeMax );
			info.selfObj.bAIControlMove = true;
			waitRushTime.restart();
			if( isNeedRetreat(info) )
			{
				info.aiGraph.start(aiRetreatName, info );
				return;
			}

			if( isTargetInAttackRange(info) )
			{
				// With a nearDelay the wait is earned in CHASE instead, so nearDelay still gates
				// the first attack.
				if( nearDelay != null )
				{
					mode = MODE.CHASE;
				}else
				{
					attackDelay.restart();
					mode = MODE.WAIT_ATTACK;
				}
			}else
			{
				mode = MODE.CHASE;
			}
		}

		private bool isNeedRetreat(AIData info)
		{
			if(aiRetreatName == null)return false;
			return info.aiGraph.isTargetInRetreatRect(info);
		}
		private bool isTargetInAttackRange(AIData info)
		{
			// A missing target counts as in range.
			if( info.targetObj == null )
				return true;
			waitRushTime.work(info.timeInfo.timePass);
			if( !waitRushTime.bEnd )
			{
				return false;
			}
			var shift = info.targetObj.topPos.x - info.selfObj.pos.x;
			// Either test is enough: e.g. with xRange 8, a target 5 units to the right passes on
			// the x band alone, whatever its height.
			if( shift < xRange && shift > -xRange )
			{
				return true;
			}
			if( info.targetObj.topPos.getDistance(info.selfObj.pos) < farDist )
			{
				return true;
			}
			return false;
		}
		public override void work(AIData info)
		{
			if(info.targetObj == null)
			{
				// Without a target, a charmed unit relocates its target and any other unit falls
				// back to the stage's main object; either way this tick ends there.
				if( info.aiGraph.isInCharm() )
				{
					info.reLocateTarget(true);
					return;
				}
				info.targetObj = Game.theOne.curStage.getMainObj();
				return;
			}
			switch(mode)
			{
				case MODE.CHASE:
					info.selfObj.faceTo(info.targetObj);
					if( isNeedRetreat( info ) )
					{
						info.aiGraph.start( aiRetreatName , info );
						return;
					}
					if( isTargetInAttackRange(info) )
					{
						bool bOk = false;
						if( nearDelay != null )
						{
							nearDelay.work( info.timeInfo.timePass );
							if( nearDelay.bEnd )
							{
								nearDelay.restart();
								bOk = true;
							}
							onWaitNear(info,true);
						}else
						{
							bOk = true;
						}
						if( bOk )
						{
							mode = MODE.WAIT_ATTACK;
							attackDelay.restart();
							onToWaitAttack( info );
						}
					}else
					{
						onWaitNear(info,false);
					}
				break;
				case MODE.WAIT_ATTACK:
					attackDelay.work(info.timeInfo.timePass);
					if( attackDelay.bEnd )
					{
						attackDelay.restart();
						info.aiGraph.start(attackAIName,info);
						// Restarting nearDelay means a return to CHASE must wait again before the
						// next attack.
						if( nearDelay != null )
						{
							nearDelay.restart();
						}
					}
				break;
				case MODE.WAIT_PRE_TREAT:
				break;
			}
		}

		public void setRetreat(string _aiNameRetreat)
		{
			aiRetreatName = _aiNameRetreat;
		}
	}
}
