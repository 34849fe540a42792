/*
 * Air knockback: on start it takes movement away from the AI and builds a push direction from the
 * hurting object's centre and its own, then each tick shifts the unit along it until the rest
 * clock ends and endAIName starts.
 */
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Time;
using UnityEngine;

namespace Talribex.AI
{
	public class AIAirHurt : AIWork
	{
		public StageObj hurtSelfObj;
		public float shiftX;
		private RangeClock restTimer = new RangeClock(1.0f, 2.0f);
		private Point moveDir;
		//// method

		public AIAirHurt(string _endAIName) : base(true)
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
			// hurtSelfObj must be assigned before onStart, since its centre is read here.
			moveDir = new Point(hurtSelfObj.centerPos, info.selfObj.centerPos);
		}

		public override void work(AIData info)
		{
			restTimer.work(info.timeInfo.timePass);
			if( restTimer.bEnd )
			{
				info.aiGraph.start(endAIName, info );
				return;
			}
			// The push length follows the rest clock's current value times 8, recomputed every
			// tick.
			moveDir.normalize( restTimer.cur * 8.0f );
			info.selfObj.addExtShift( moveDir );
		}
	}
}
