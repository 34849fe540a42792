/*
 * AI graph for the cat that only configures target selection.
 */
using Talribex.AI;

namespace Night
{
    class WhitePawCatAI : AIGraph
    {
        public WhitePawCatAI()
			: base(SID.WHITE_PAW_CAT)
        {
			setTargetInfo(vTargetOfMonster, Talribex.AI.AIGraph.TARGET.FIRST, 3f);
        }
    }
}
