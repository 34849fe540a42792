/*
 * Idle patrol for a flying unit: onStart picks a random point near the unit's default position,
 * sets the initial facing and enters MOVE. Each tick scouts for a target; in WAIT the unit turns
 * around when the wait clock ends and, once a target is seen, calls onToAlert and starts endAIName
 * if one is set. MOVE and ALERT do nothing here, so leaving MOVE is up to subclasses through the
 * protected mode and the virtual hooks.
 */
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Time;
using UnityEngine;

namespace Talribex.AI
{
	public class AIAirPatrol : AIWork
	{
		protected Point targetPos;
		public float rangeX = 5.0f;
		private RangeClock waitClock = new RangeClock(1.0f, 2.0f);
		protected enum MODE : int
		{
			MOVE = 0,
			WAIT = 1,
			ALERT = 2,
		}

		public const int RANDOM_INIT_FACE = 1;
		public const int INIT_FACE_RIGHT = 2;
		/// <summary>
		/// The RANDOM_INIT_FACE and INIT_FACE_RIGHT flags are packed into this value and read
		/// through the two properties below.
		/// </summary>
		private BIT bit;
		private bool bRandomInitFace { get => bit.check(RANDOM_INIT_FACE); 
										set=>bit.copy(RANDOM_INIT_FACE,value);}
		private bool bInitFaceRight { get => bit.check(INIT_FACE_RIGHT); 
										set=>bit.copy(INIT_FACE_RIGHT,value);}
		protected MODE mode;
		//// method

		public AIAirPatrol() : base(false)
		{
		}

		public override void findAniBox(GameObject goBase )
		{
		}

		protected void makeNewTarget(AIData info)
		{
			// The int overload of Random.Range excludes the maximum, so each offset is a whole
			// number from -6 to 5; this local shadows the rangeX field.
			float rangeX = UnityEngine.Random.Range(-6,6);
			float rangeY = UnityEngine.Random.Range(-6,6);
			targetPos = new Point(rangeX,rangeY);
			targetPos.shift(info.selfObj.defPos);
		}

		public override void onStart(AIData info)
		{
			info.selfObj.bAIControlMove = true;
			this.makeNewTarget(info);
			if( bRandomInitFace )
			{
				// Range(0,2) yields 0 or 1, so each facing has an even chance.
				info.selfObj.bFaceRight = UnityEngine.Random.Range(0,2)==0;
			}else
			{
				info.selfObj.bFaceRight = bInitFaceRight;
			}
			mode = MODE.MOVE;
			onToMove(info);
		}

		public virtual void onToMove( AIData info )
		{
		}
		public virtual void onToWait( AIData info )
		{
		}
		public virtual void onToTurn( AIData info )
		{
		}
		public virtual void onToAlert( AIData info )
		{
		}
		public override void work( AIData info )
		{
			info.scoutTarget();
			switch(mode)
			{
				case MODE.WAIT:
					waitClock.work(info.timeInfo.timePass);
					if( waitClock.bEnd )
					{
						waitClock.restart();
						info.selfObj.bFaceRight = !info.selfObj.bFaceRight;
						mode = MODE.MOVE;
						onToTurn(info);
						onToMove(info);
					}
					// onScout
					if( info.targetObj != null )
					{
						onToAlert(info);
						if( endAIName != null )
						{
							info.aiGraph.start(endAIName,info);
						}
					}
				break;
				case MODE.MOVE:
				break;
				case MODE.ALERT:
				break;
			}
		}
	}
}
