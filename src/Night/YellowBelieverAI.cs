/*
 * Extends the believer's AI graph with a box filter on its "地面追擊" work.
 */
using Talribex.AI;
using Talribex.Geometry;

namespace Night
{
	class YellowBelieverAI : AIGraph
	{
		YellowBeliever yellowBeliever;
		AIGroundChase2 aigc;
		public YellowBelieverAI(YellowBeliever _yellowBeliever)
			: base(SID.YELLOW_BELIEVER)
		{
			this.yellowBeliever = _yellowBeliever;
			setTargetInfo(vTargetOfMonster, Talribex.AI.AIGraph.TARGET.FIRST, 3f);
			
        }
        public bool fnCheckBoxName(string boxName)
        {
			// Rejects only this one box name, and only while the HP rate is at least 0.5; every
			// other name passes.
			if (boxName == "治癒'" && yellowBeliever.unitAttr.HP.rate >= 0.5f)
			{
				return false;
			}
			return true;
        }
        public override bool reloadFromTable()
        {
            bool result = base.reloadFromTable();
            // The hook is set on each table reload, so it exists only after reloadFromTable has
            // run.
            aigc = getAIWork("地面追擊") as AIGroundChase2;
			aigc.fnCanCheckBox = fnCheckBoxName;
			return result;
        }

    }
}
