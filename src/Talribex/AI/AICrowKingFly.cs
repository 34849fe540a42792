/*
 * Base for a flying action with empty start and tick; its private isNeedRetreat only asks the
 * graph whether the target is inside the retreat rect.
 */
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Time;
using UnityEngine;

namespace Talribex.AI
{
	public abstract class AICrowKingFly : AIWork
	{
		//// method

		protected AICrowKingFly() : base(true)
		{
		}

		public override void findAniBox(GameObject goBase)
		{
		}
		public override void onStart(AIData info)
		{
		}
		private bool isNeedRetreat(AIData info)
		{
			return info.aiGraph.isTargetInRetreatRect(info);
		}
		public override void work(AIData info)
		{
		}
	}
}
