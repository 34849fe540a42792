/*
 * AI graph for SID.MILITIA_SPEAR that uses vTargetOfMonster, TARGET.FIRST and 3f.
 */
using Talribex.AI;

namespace Night {
	internal class Militia_SpearAI : AIGraph {
		public Militia_SpearAI() : base(SID.MILITIA_SPEAR) {
			setTargetInfo(vTargetOfMonster, Talribex.AI.AIGraph.TARGET.FIRST, 3f);
		}
	}
}
