/*
 * Base for airborne actions whose tick only checks for a boss fight: when the graph is set to
 * retreat in boss fights and the boss window is showing, control passes to endAIName.
 */
using Talribex.SideScroller;
using Talribex.Time;
using Night;
using UnityEngine;

namespace Talribex.AI
{
	public abstract class AIAirAction : AIWork
	{
		//// method

		protected AIAirAction() : base(true)
		{
		}

		public override void findAniBox(GameObject goBase)
		{
		}
		public override void onStart(AIData info)
		{
		}

		public override void work(AIData info)
		{
			if( info.aiGraph.bRetreatIfBossFight )
			{
				if( Night.Game.theOne.gameUI.bossWnd.bSelfShow )
				{
					info.aiGraph.start(endAIName, info );
					return;
				}
			}
		}
	}
}
