/*
 * A poison dart that flies straight from its start point toward a target point at 12 units per
 * second. On touching a hero, it hits it and adds 20 accumulated poison.
 */
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.Time;

namespace Night
{
	// 蟾蜍肚子裡綠球炸開射出的毒鏢: 朝發射時英雄的位置直飛, 打中英雄累積中毒
	public class PoisonDart : ExtObj
	{
		const float SPEED = 12.0f;
		const int POISON_ADD = 20;

		static EffectInfo preloadEffectInfo;

		EffectInfo effectInfo;
		Point curPos;
		Point moveDir;
		Clock lifeClock = new Clock(3);
		bool bEnd;

		public PoisonDart(Point initPos, Point targetPos)
		{
			if (preloadEffectInfo == null)
			{
				// The effect is preloaded once and shared by all darts.
				preloadEffectInfo = ExtShot.preload("Character/Toad/Inside/Inside_L1/Inside_L1_attack_1_dart", 999999, 0.01f);
			}
			curPos = initPos;
			moveDir = new Point(initPos, targetPos);
			moveDir.normalize(1);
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
			// Each frame the dart moves SPEED × timePass along the unit direction; at 0.5 s that
			// is 6 units.
			curPos.shift(moveDir.x * SPEED * timePass, moveDir.y * SPEED * timePass);
			effectInfo.setPosition(curPos);

			StageActObj so = ExtShot.findTarget(effectInfo, curPos, 0.3f, ExtShot.vHeroSID);
			if (so != null)
			{
				ExtShot.hit(effectInfo, so, null, moveDir.x > 0, -1, -1);
				so.addAccuPoison(POISON_ADD, 0);
				bEnd = true;
			}

			// The dart also ends when lifeClock, started at 3, runs out, whether or not it hit.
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
