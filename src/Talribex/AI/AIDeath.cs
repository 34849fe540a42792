/*
 * Death step: on start it takes movement away from the AI and clears the public bDeathEnd flag,
 * while its tick does nothing.
 */
using Talribex.SideScroller;
using Talribex.Time;

using UnityEngine;

namespace Talribex.AI
{
	public abstract class AIDeath : AIWork
	{
		public AIDeath() : base(false)
		{
		}
		public bool bDeathEnd;
		public override void findAniBox( GameObject goBase )
		{
		}
		public override void onStart(AIData info)
		{
			info.selfObj.bAIControlMove = false;
			bDeathEnd = false;
		}
		public override void work(AIData info)
		{
		}
	}
}
