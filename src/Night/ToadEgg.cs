/*
 * A falling egg aimed at heroes. initFreeFall faces it along the horizontal push and starts the
 * fall with its normal and explode animations. Any hit or timeout deletes it.
 */
using Talribex.Geometry;
using Talribex.ActSystem;
using Talribex.SideScroller;

namespace Night
{
	// 蟾蜍卵: 從卵囊噴出後自由落下, 打到英雄就破; 英雄也能打破它 (Hero.onOverlap)
	public class ToadEgg : FlyObj
	{
		const int DAMAGE = 20;

		public ToadEgg()
		{
			vTargetTypeID = new int[] { SID.HERO };
			defZ = -4.0f;
			mRecordMode = RecordMode.BLUE;

			targetCollideBit = 0x04 + 0x01;
			bNoWriteEditor = true;
			bFaceRight = true;
		}

		// target: 卵要打的英雄
		public void initFreeFall(Hero target, Point initPos, Point initForce)
		{
			// A horizontal force of zero counts as facing left.
			bFaceRight = initForce.x > 0;
			initFreeFall(this, "Character/ToadEgg/ToadEgg", "Character/ToadEgg/ToadEgg_explode", initPos, initForce, 1);
		}

		public override bool onHitTarget(StageObj so)
		{
			if (so is Hero)
			{
				Hero hero = (Hero)so;
				// A hero takes a fixed 20 HP and a normal knock-back; any other target only
				// removes the egg.
				hero.dmgHP_Hero(DAMAGE, LOST_HP.HIT, 0, true);
				hero._beHitHero(this, 0, AE_Overlap.HURT.NORMAL_BACK, new Point(1, 0), 99.99f, 0, true);
			}
			bNeedDelete = true;
			return true;
		}

		public override void onTimeUp(StageInfo info)
		{
			bNeedDelete = true;
		}
	}
}
