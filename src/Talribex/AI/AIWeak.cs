using Talribex.Time;

namespace Talribex.AI {
/// <summary>
/// Runs a weak state that lasts for a timed span and also reacts to repeated hits. Each entry
/// through onStart counts as one hurt. Reaching maxHurCounter resets the counter, flips facing and
/// leaves early. Otherwise work advances weakTimer by the tick's elapsed time and leaves to
/// endAIName when the timer ends.
/// </summary>
public class AIWeak : AIWork {
	
	RangeClock weakTimer = new RangeClock(1,2);
	protected int hurtCounter=0;
	int maxHurCounter=2;
	
	public AIWeak(int _maxHurCounter, string _endAIName):base(true) {
		
		maxHurCounter = _maxHurCounter;
		endAIName = _endAIName;
	}
	
	public override void findAniBox(UnityEngine.GameObject goBase) {
	}
	
	/// <summary>
	/// With maxHurCounter 2, the first entry only raises hurtCounter to 1 and stays weak. The
	/// second entry reaches 2, so the node leaves, turns the object around and counts from 0 again.
	/// </summary>
	public override void onStart(AIData info) {
		
		hurtCounter++;
		info.selfObj.bAIControlMove=false;
		
		if(hurtCounter >= maxHurCounter) {
			weakTimer.restart();
			info.aiGraph.start(endAIName, info);
			info.selfObj.bFaceRight = !info.selfObj.bFaceRight;
			hurtCounter = 0;
		}
	}
	
	public override void work(AIData info) {
		// The timer is restarted before each transition so that the next entry into this node
		// starts a fresh span.
		weakTimer.work(info.timeInfo.timePass);
		if(weakTimer.bEnd) {
			weakTimer.restart();
			info.aiGraph.start(endAIName, info);
		}
	}
	

}//end class
}//endnamespace
