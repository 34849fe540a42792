/*
 * Simulates a dart under its own gravity and bounce, moving an effect instance along the path each
 * work call. The dart hits the first live, non-dodging object whose ID is in vTargetSID. The
 * effect template is preloaded once into a static field and shared by every dart, and each dart
 * registers itself with ExtObjMan when constructed.
 */
using Talribex.Effect;
using Talribex.Geometry;

namespace Night
{
	// 蟾蜍砲台射出的彈跳鏢: 斜拋, 落地彈起幾次後消失, 打中目標就消失
	public class BounceDart : ExtObj
	{
		const float GRAVITY = 20.0f;
		const float BOUNCE_RATE = 0.8f;

		static EffectInfo preloadEffectInfo;

		EffectInfo effectInfo;
		Point curPos;
		Point speed;
		int leftBounce;
		int[] vTargetSID;
		int damage;
		bool bEnd;

		public BounceDart(Point initPos, float degree, float initSpeed, int bounceCount, int[] _vTargetSID, int _damage)
		{
			if (preloadEffectInfo == null)
			{
				preloadEffectInfo = ExtShot.preload("Character/Toad/Cannon/BounceDart", 999999, 0.01f);
			}
			curPos = initPos;
			speed.setDegreeLen(degree, initSpeed);
			leftBounce = bounceCount;
			vTargetSID = _vTargetSID;
			damage = _damage;
			effectInfo = EffectMan.AddEffectInternal(preloadEffectInfo);
			effectInfo.setPosition(curPos);
			ExtObjMan.theOne.add(this);
		}

		public void setEnd()
		{
			bEnd = true;
		}

		public override bool isEnd()
		{
			return bEnd;
		}

		public override void work(float timePass)
		{
			speed.y -= GRAVITY * timePass;
			Point prePos = curPos;
			curPos.shift(speed.x * timePass, speed.y * timePass);

			// 落地: 彈起
			Point groundPos = new Point();
			// Ground is looked up from the previous position, and only while falling. Crossing
			// below it snaps the dart onto the ground and reverses speed.y scaled by BOUNCE_RATE,
			// so -10 becomes 8.
			if (speed.y < 0 && Game.theOne.curStage.physicMan.getGround(prePos, ref groundPos) != null && curPos.y <= groundPos.y)
			{
				curPos.y = groundPos.y;
				speed.y = -speed.y * BOUNCE_RATE;
				leftBounce--;
				// With bounceCount 2 the dart bounces twice and ends on its third landing, when
				// leftBounce drops to -1.
				if (leftBounce < 0)
				{
					bEnd = true;
				}
			}
			effectInfo.setPosition(curPos);

			StageActObj so = ExtShot.findTarget(effectInfo, curPos, 0.3f, vTargetSID);
			if (so != null)
			{
				// Passes -1 as hurtGate so a DamageCom on the effect keeps its own value, and the
				// facing follows the sign of speed.x.
				ExtShot.hit(effectInfo, so, null, speed.x > 0, damage, -1);
				bEnd = true;
			}
		}

		public override void release()
		{
			effectInfo.beginFade();
		}
	}
}
