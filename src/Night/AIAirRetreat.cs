/*
 * Flies the object away from its target and upward until retreatClock ends, then starts endAIName.
 */
using Talribex.AI;
using Talribex.Geometry;
using Talribex.Time;

namespace Night
{
	//--------------------------------------
	//空中撤退: 往遠離目標的上方飛一段時間

	public class AIAirRetreat : Talribex.AI.AIAirRetreat
	{
		public float retreatSpeed = 5.0f;
		RangeClock retreatClock = new RangeClock(0.8f, 1.5f);

		public AIAirRetreat(string _endAIName)
		{
			endAIName = _endAIName;
			name = "空中撤退";
		}

		override public void onStart(AIData info)
		{
			base.onStart(info);
			retreatClock.restart();
		}

		override public void work(AIData info)
		{
			retreatClock.work(info.timeInfo.timePass);
			if (retreatClock.bEnd)
			{
				info.aiGraph.start(endAIName, info);
				return;
			}
			if (info.targetObj == null)
			{
				return;
			}
			info.selfObj.faceTo(info.targetObj);
			Point away = new Point(info.targetObj.centerPos, info.selfObj.centerPos);
			// The upward part is set equal to the horizontal distance, so the path climbs at 45
			// degrees: an away vector of (-4, 1) becomes (-4, 4) before normalize scales it to
			// retreatSpeed.
			away.y = System.Math.Abs(away.x);
			away.normalize(retreatSpeed);
			info.selfObj.addExtShift(away);
		}
	}
}
