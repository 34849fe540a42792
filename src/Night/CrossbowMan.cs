/*
 * A ranged stage actor that shoots arrows at the hero and throws oil bottles on a random cooldown,
 * with both projectiles triggered by animation notifies. The constructor sets the physics and
 * collision bits and attaches its AI graph. Each frame afterWork soft-blocks against the listed
 * actor kinds, counts down the bottle delay and drains the notify queue, spawning one projectile
 * per matching notify. hasOilBottle reads the same delay.
 */
using Talribex.Ani;
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.SideScroller;
using UnityEngine;

namespace Night
{
	public class CrossbowMan : StageActObj
	{
		public CrossbowMan()
		{
			defZ = 0.5f;
			filePathName = "Character/CrossbowMan";
			softBlock = PhysicObj.SOFT_BLOCK.SOFT;
			bUseInput = false;
			bNoWriteEditor = false;
			bNoAutoRelease = false;
			mRecordMode = RecordMode.NORMAL;
			selfCollideBit = 2;
			targetCollideBit = 5;
			attackTargetFlag = 1;
			queryUnitAttr(false);
			queryActiveOverlapGroup();
			queryPassiveOverlap(4);
			addAIGraph(new CrossbowManAI());
			queryLifeBar();
		}

		/// <summary>
		/// Ready once afterWork has counted the delay down to zero or below; the field starts at 0,
		/// so the first bottle is available at once.
		/// </summary>
		public bool hasOilBottle()
		{
			return oilBottleDelay <= 0f;
		}

		public override void preWork(StageInfo info)
		{
			base.preWork(info);
			_ = info.keyMan;
		}

		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);
			doSoftBlockX(vBlockObjID, info);
			oilBottleDelay -= info.timeInfo.timePass;
			AE_Notify aE_Notify = actSys.popNotify();
			// Drains every notify queued this frame, so two matching notifies in one frame spawn
			// two projectiles.
			while (aE_Notify != null)
			{
				if (aE_Notify.info == "射擊")
				{
					Dagger dagger = (Dagger)info.stage.createObj(SID.DAGGER);
					// The arrow starts one unit above the center and aims 60 units ahead in the
					// facing direction; for example, center (10,0) facing left gives start (10,1)
					// and target (-50,1).
					Point v = centerPos;
					v.y += 1f;
					Point v2 = v;
					if (bFaceRight)
					{
						v2.shift(60f, 0f);
					}
					else
					{
						v2.shift(-60f, 0f);
					}
					dagger.bFaceRight = bFaceRight;
					int[] vTarget = new int[1] { SID.HERO };
					int gameRoundATK = Hero.GetGameRoundATK(30);
					dagger.init(this, -1, gameRoundATK, -1, 1f, v, v2, "Obj/Arrow/CrossBowArrow", "Arrow", "Obj/arrow_explode", vTarget);
					dagger.onEnterStage(info.stage);
				}
				else if (aE_Notify.info == "投擲")
				{
					// The integer overload excludes the upper bound, so the delay is a whole
					// number from 7 to 11.
					oilBottleDelay = Random.Range(7, 12);
					OilBottle oilBottle = (OilBottle)info.stage.createObj(SID.OIL_BOTTLE);
					Point linkPos = aniObj.getLinkPos("throw");
					// The start and target are the same link point.
					Point vTarget2 = linkPos;
					oilBottle.bFaceRight = bFaceRight;
					int gameRoundSpell = Hero.GetGameRoundSpell(6);
					oilBottle.init(this, gameRoundSpell, false, linkPos, vTarget2);
				}
				aE_Notify = actSys.popNotify();
			}
		}

		private float oilBottleDelay;

		/// <summary>
		/// Actor kinds this one is soft-blocked against along x, including its own kind.
		/// </summary>
		private static int[] vBlockObjID = new int[4]
		{
			SID.MINION_A,
			SID.HERO,
			SID.HEAVY_KNIGHT,
			SID.CROSSBOW_MAN
		};
	}
}
