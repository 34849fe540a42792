/*
 * A straight-flying feather effect. The constructor preloads the shared effect once, places an
 * instance at the start point and registers the feather with ExtObjMan. Each work call moves it,
 * checks for a hero within 0.3 and ends it on a hit or when its lifetime clock runs out. release
 * fades the effect.
 */
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.Time;

namespace Night
{
	// 烏鴉王噴出的羽毛: 依角度直線飛, 打到英雄就消失
	public class Feather : ExtObj
	{
		/// <summary>
		/// Shared by all feathers and loaded only by the first constructor call.
		/// </summary>
		static EffectInfo preloadEffectInfo;

		EffectInfo effectInfo;
		Point curPos;
		Point moveDir;
		float speed;
		Clock lifeClock = new Clock(6);
		bool bEnd;

		public Feather(Point initPos, float degree, float _speed)
		{
			if (preloadEffectInfo == null)
			{
				preloadEffectInfo = ExtShot.preload("Character/Crowking/Material/skill/Crowking_Feather", 999999, 0.01f);
			}
			curPos = initPos;
			// Turns the angle into a unit vector, so speed alone sets the distance per unit of
			// time.
			moveDir.setDegreeLen(degree, 1);
			speed = _speed;
			effectInfo = EffectMan.AddEffectInternal(preloadEffectInfo);
			effectInfo.setPosition(curPos);
			ExtObjMan.theOne.add(this);
		}

		public override bool isEnd()
		{
			return bEnd;
		}

		public override void work(float timePass)
		{
			// Moves speed × timePass along the direction: speed 5 and timePass 0.02 moves 0.1
			// units.
			curPos.shift(moveDir.x * speed * timePass, moveDir.y * speed * timePass);
			effectInfo.setPosition(curPos);

			StageActObj so = ExtShot.findTarget(effectInfo, curPos, 0.3f, ExtShot.vHeroSID);
			if (so != null)
			{
				ExtShot.hit(effectInfo, so, null, moveDir.x > 0, -1, -1);
				bEnd = true;
			}

			// The clock still advances on the frame of a hit, so a hit and a timeout can both set
			// bEnd in the same frame.
			lifeClock.work(timePass);
			if (lifeClock.bEnd)
			{
				bEnd = true;
			}
		}

		public override void release()
		{
			// The effect is faded out rather than removed at once.
			effectInfo.beginFade();
		}
	}
}
