/*
 * Declares an AI graph that only sets monster target selection and adds no works of its own.
 */
namespace Night {
	using UnityEngine;
	using Talribex.SideScroller;
	using Talribex.ActSystem;
	using Talribex.Time;
	using System.Diagnostics;
	using Talribex.Geometry;
	using Talribex.Physic;
using Talribex.AI;
	using Debug = UnityEngine.Debug;
	
	internal class BlueZombieAI : AIGraph {
		public BlueZombieAI() : base(SID.BLUE_ZOMBIE) {
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3);
		}
	}
}
