/*
 * Holds the actor in stunActName for a timed stun. onStart plays the act and restarts stunClock.
 * work advances the clock by the time passed, and the stun ends once the clock reports bEnd.
 */
using Talribex.Time;

namespace Night
{
	//--------------------------------------
	//暈眩
	
	public class AIStun : Talribex.AI.AIStun
	{
		Clock stunClock = new Clock(3);
		string stunActName = "站立/警戒";

		public AIStun(string endAIName)
			: base(endAIName)
		{
			name = "暈眩";
		}

		public void setStunTime(float time)
		{
			stunClock.setMax(time);
		}

		override public bool isStunActEnd(Talribex.AI.AIData info)
		{
			return stunClock.bEnd;
		}

		override public void onStart(Talribex.AI.AIData info)
		{
			base.onStart(info);

			((StageActObj)info.selfObj).actSys.startAct(stunActName);
			stunClock.restart();
		}

		override public void work(Talribex.AI.AIData info)
		{
			base.work(info);
			stunClock.work(info.timeInfo.timePass);
		}
	}
}
