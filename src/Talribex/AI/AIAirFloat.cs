/*
 * Defines AirBoxInfo, a record pairing a 2D box and its rect with an action name, an initial clock
 * and a cooldown clock, and AIAirFloat, a floating air action that holds a list of such records
 * and hands control to endAIName when the graph retreats in boss fights and the boss window is
 * showing.
 */
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Time;
using System.Collections.Generic;
using UnityEngine;

namespace Talribex.AI
{
	public class AirBoxInfo
	{
		public BoxCollider2D box2D;
		public UnityEngine.Rect boxRect;
		public string actName = "";
		public Talribex.Time.RangeClock initClock = new Talribex.Time.RangeClock(1,4);
		public Talribex.Time.Clock cooldownClock = new Talribex.Time.Clock(3);
	}
	public abstract class AIAirFloat : AIWork
	{
		private List<AirBoxInfo> vBoxInfo = new List<AirBoxInfo>();
		//// method

		protected AIAirFloat() : base(true)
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
