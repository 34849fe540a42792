/*
 * Base for an airborne retreat step: it gives movement to the AI on start, and its tick only
 * returns early when there is no target.
 */
using UnityEngine;

namespace Talribex.AI
{
	public abstract class AIAirRetreat : AIWork
	{
		//// method

		protected AIAirRetreat() : base(true)
		{
		}

		public override void findAniBox(GameObject goBase)
		{
		}
		public override void onStart(AIData info)
		{
			info.selfObj.bAIControlMove = true;
		}

		public override void work(AIData info)
		{
			var targetObj = info.targetObj;
			if(targetObj == null)return;
		}
	}
}
