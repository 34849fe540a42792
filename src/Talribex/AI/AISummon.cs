/*
 * Runs a summon step in the AI graph that can be entered only a limited number of times.
 * leftSummon persists on the instance, so each onStart spends one summon. Once none are left,
 * onStart jumps straight to endAIName. work waits for the subclass to report that the summon
 * action has ended.
 */
namespace Talribex.AI {
 
public abstract class AISummon : AIWork {
	
	public int leftSummon;
	
	public AISummon(int _leftSummon, string _endAIName):base(true) {
		
		leftSummon = _leftSummon;
		endAIName = _endAIName;
	}
	
	public override void findAniBox(UnityEngine.GameObject goBase) {
	}
	
	/// <summary>
	/// AI-driven movement is turned off on every entry, even when the node immediately redirects.
	/// For example, with leftSummon 2 the first two entries summon (2→1, 1→0) and the third goes
	/// directly to endAIName.
	/// </summary>
	public override void onStart(AIData info) {
		info.selfObj.bAIControlMove=false;
		if(leftSummon <= 0) {
			info.aiGraph.start(endAIName, info);
			return;
		}
		leftSummon--;
	}
	
	public abstract bool isSummonActEnd(AIData info);
	
	public override void work(AIData info) {
		
		if(isSummonActEnd(info)) {
			info.aiGraph.start(endAIName, info);
		}
	}
	

}//end class
}//endnamespace
