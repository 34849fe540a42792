/*
 * Plays summonActName when the AI starts. The summon counts as finished once the actor's current
 * act has any other name, or at once if the actor is not a StageActObj.
 */
using Talribex.Time;

namespace Night
{
	//--------------------------------------
	//召喚

	public class AISummon : Talribex.AI.AISummon
	{
		string summonActName = "";

		public AISummon(string endAIName, string actName, int count)
			: base(count, endAIName)
		{
			summonActName = actName;
			name = "招喚";
		}

		public void setHurtBackAI(string _hurtFrontAIName, string _hurtBackAIName)
		{
		}

		override public bool isSummonActEnd(Talribex.AI.AIData info)
		{
			// Only the name is compared, so leaving the act for any reason ends the summon.
			return !(info.selfObj is StageActObj) ||
				 ((StageActObj)info.selfObj).actSys.curAct.name != summonActName;
		}

		override public void onStart(Talribex.AI.AIData info)
		{
			base.onStart(info);
			if (info.selfObj is StageActObj)
			{
				((StageActObj)info.selfObj).actSys.startAct(summonActName);
			}
		}
	}
}
