/*
 * Steers toward a point TRACE_HEIGHT above the target's top, scouting for a target when it has
 * none, and starts endAIName once within 0.5 of that point.
 */
using Talribex.AI;

namespace Night
{
	//--------------------------------------
	//空中追蹤: 每隔一陣子飛向目標的上方

	public class AIAirTrace : Talribex.AI.AIAirTrace
	{
		public float traceSpeed = 3.0f;
		const float TRACE_HEIGHT = 3.0f;

		public AIAirTrace(string _endAIName)
		{
			endAIName = _endAIName;
			name = "空中追蹤";
		}

		override public void work(AIData info)
		{
			if (info.targetObj == null)
			{
				info.scoutTarget();
			}
			base.work(info);
		}

		override public void onTrace(AIData info)
		{
			info.selfObj.faceTo(info.targetObj);
			Talribex.Geometry.Point p = info.targetObj.topPos;
			p.y += TRACE_HEIGHT;
			info.selfObj.addExtShift(p, traceSpeed);
			// With a null endAIName, the trace never ends here.
			if (endAIName != null && info.selfObj.centerPos.getDistance(p) < 0.5f)
			{
				info.aiGraph.start(endAIName, info);
			}
		}
	}
}
