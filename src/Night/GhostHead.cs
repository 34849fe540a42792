/*
 * Projectile heads in two modes. RAISE keeps the starting upward direction, so it flies straight
 * up. TRACK steers toward the main object's center each frame. Both move at a fixed speed, end on
 * hitting a hero within 0.5 or when the lifetime clock runs out, and fade their effect on release.
 * The effect is preloaded once and shared by all heads.
 */
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.Time;

namespace Night
{
	// 觸手怪放出的鬼頭: RAISE 從地面往上竄, TRACK 從空中追向英雄; 打中英雄就消失
	public class GhostHead : ExtObj
	{
		public enum MODE
		{
			RAISE,
			TRACK,
		}

		const float TRACK_TURN_RATE = 3.0f;

		static EffectInfo preloadEffectInfo;

		MODE mode;
		EffectInfo effectInfo;
		Point curPos;
		/// <summary>
		/// Starts pointing up; only TRACK mode ever changes it.
		/// </summary>
		Point moveDir = new Point(0, 1);
		float speed;
		Clock lifeClock = new Clock(4);
		bool bEnd;

		public GhostHead(MODE _mode, Point initPos, float _speed)
		{
			if (preloadEffectInfo == null)
			{
				preloadEffectInfo = ExtShot.preload("Character/TentacleMan/Effect/GhostHead", 999999, 0.01f);
			}
			mode = _mode;
			curPos = initPos;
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
			if (mode == MODE.TRACK)
			{
				// 往英雄的方向慢慢轉
				StageObj hero = (StageObj)Game.theOne.curStage.getMainObj();
				Point toHero = new Point(curPos, hero.centerPos);
				toHero.normalize(1);
				// Moves the direction a fraction of the way toward the hero each frame: at rate 3
				// and timePass 0.1, 30% of the difference. Renormalizing keeps the speed constant,
				// so the head turns smoothly instead of snapping.
				moveDir.shift((toHero.x - moveDir.x) * TRACK_TURN_RATE * timePass, (toHero.y - moveDir.y) * TRACK_TURN_RATE * timePass);
				moveDir.normalize(1);
			}
			curPos.shift(moveDir.x * speed * timePass, moveDir.y * speed * timePass);
			effectInfo.setPosition(curPos);

			// The hit radius is 0.5, larger than the feather's 0.3.
			StageActObj so = ExtShot.findTarget(effectInfo, curPos, 0.5f, ExtShot.vHeroSID);
			if (so != null)
			{
				ExtShot.hit(effectInfo, so, null, moveDir.x > 0, -1, -1);
				bEnd = true;
			}

			// The clock advances even on a hit frame, so both checks can end the head in the same
			// frame.
			lifeClock.work(timePass);
			if (lifeClock.bEnd)
			{
				bEnd = true;
			}
		}

		public override void release()
		{
			effectInfo.beginFade();
		}
	}
}
