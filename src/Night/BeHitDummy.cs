/*
 * Turns a passive hit on a box supplied by the caller into a plain callback. The constructor asks
 * for passive overlap with both collision bits at zero, so the object only receives hits. init
 * must run before any hit can be reported, because it supplies both the callback and the box.
 */
using Talribex;
using Talribex.ActSystem;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.IO;
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.Sound;
using Talribex.Time;
using Night;
using System.Xml.Serialization;
using UnityEngine;

namespace Night
{
	public class BeHitDummy : StageObj
	{
		public delegate void FN_BE_HIT();

		public FN_BE_HIT fnBeHit;

		public BeHitDummy()
		{
			bNoWriteEditor = true;
			gravityScale = 0f;
			defZ = 3f;
			softBlock = PhysicObj.SOFT_BLOCK.NO;
			mRecordMode = RecordMode.BLUE;
			selfCollideBit = 0;
			targetCollideBit = 0;
			queryPassiveOverlap(4);
			bFaceRight = true;
		}

		/// <summary>
		/// Stores the delegate and hands the box to the passive overlap object as the hit area.
		/// Until this runs, fnBeHit is null and hits are dropped.
		/// </summary>
		public void init(FN_BE_HIT _fnBeHit, BoxCollider2D box2D)
		{
			fnBeHit = _fnBeHit;
			passiveOverlapObj.setPassiveBox(box2D);
		}

		public override void reset()
		{
			base.reset();
		}

		public override void onPassiveOverlap(AE_Overlap attackAeop, object activeObj, object passiveObj)
		{
			// A hit that arrives while no callback is set is ignored.
			if (fnBeHit != null)
			{
				fnBeHit();
			}
		}

		public override void preWork(StageInfo info)
		{
			base.preWork(info);
		}

		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);
		}

		public override void release()
		{
			base.release();
		}
	}
}
