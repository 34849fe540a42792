/*
 * Witch AI that falls back to the stage's main object whenever no target was found.
 */
using Talribex.AI;

namespace Night
{
	class YellowWitchAI : AIGraph
	{
		public YellowWitchAI()
			: base(SID.YELLOW_WITCH)
		{
			setTargetInfo(vTargetOfMonster, Talribex.AI.AIGraph.TARGET.FIRST, 3f);
			
        }

		public override void work(AIData info)
		{
 			base.work(info);
			if (info.targetObj == null)
			{
				info.targetObj = Game.theOne.curStage.getMainObj();
			}
        }

    }
}
