/*
 * Sets up target selection from the monster target list and turns off retreating during boss
 * fights.
 */
using Talribex.AI;
using UnityEngine;

namespace Night
{
	internal class DephilAI : AIGraph
	{
		public DephilAI()
			: base(SID.DEPHIL)
		{
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3f);
			bRetreatIfBossFight = false;
		}
	}
}
