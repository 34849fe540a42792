/*
 * Snapshot of an animation object: the constructor records local position, scale, the animation
 * name and, for Spine, track 0's time, and updateTo writes them back so the display resumes from
 * the same point.
 */
using Talribex.Geometry;
using UnityEngine;

namespace Talribex.Ani
{
	public class AniTime
	{
		private Vector3 mPos;
		public Point pos => new Point(mPos.x,mPos.y);
		private Vector3 scale;
		public string aniName = "";
		private float time;

		//// methods

		public AniTime( GameObject goAni, Spine.Unity.SkeletonAnimation skelAni, string _aniName )
		{
			// With no object nothing is recorded and aniName stays empty.
			if(goAni == null)return;
			mPos = goAni.transform.localPosition;
			scale = goAni.transform.localScale;
			if( skelAni != null )
			{
				aniName = skelAni.AnimationName;
				if( skelAni.AnimationState != null )
				{
					var te = skelAni.AnimationState.GetCurrent(0);
					if( te != null )
						time = te.TrackTime;
				}
				return;
			}else
			{
				aniName = _aniName;
			}
		}

		public void updateTo( AniObj ao , GameObject goAni, Spine.Unity.SkeletonAnimation skelAni )
		{
			goAni.transform.localPosition = mPos;
			goAni.transform.localScale = scale;
			ao.updateDisplay(aniName, true);
			if( skelAni != null )
			{
				// Tracks are cleared and the saved clip is set looping on track 0 before its time
				// is restored.
				skelAni.state.ClearTracks();
				skelAni.state.SetAnimation( 0, aniName, true );
				skelAni.state.GetCurrent(0).TrackTime = time;
			}
		}
	}//class
}
