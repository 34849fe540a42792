/*
 * A hovering monster fires a volley of stings toward the main hero, then switches to an airborne
 * chase. Its AI graph calls onShoot once per shot. Across volleys, nine stings in total start the
 * "空中追蹤" AI. afterWork runs a one-second clock that paces direct damage to the hero while the
 * current AI work is an AIAirRush.
 */
using Talribex.AI;
namespace Night
{
	public class StingBug : StageActObj
	{
		public StingBug()
		{
			// 一般
			defZ = 0.5f;
			// Zero gravity scale keeps the bug airborne instead of falling.
			gravityScale = 0;

			filePathName = "Character/StingBug";

			softBlock = Talribex.Physic.PhysicObj.SOFT_BLOCK.SOFT;

			bUseInput = false;

			bNoWriteEditor = false;
			bNoAutoRelease = false;

			mRecordMode = RecordMode.NORMAL;

			// collide

			selfCollideBit = BIT.IDX.MONSTER_FLY;
			targetCollideBit = BIT.IDX.OVERLAP_INTERACTIVE | BIT.IDX.OVERLAP_ACTIVE;
			attackTargetFlag = (int)Talribex.ActSystem.ActObj.ATTACK_TARGET.CHARACTER;

			queryUnitAttr(false);
			queryActiveOverlapGroup();
			queryPassiveOverlap((int)BIT.IDX.OVERLAP_ACTIVE);

			addAIGraph(new StingBugAI(onShoot));

			// Random starting side for the first off-target shot; onShoot flips it after each
			// off-target shot.
			bShootLeft = UnityEngine.Random.Range(0, 2) == 0;
		}

		/// <summary>
		/// Chosen once per volley, at shot 0, in the range 0 to maxShoot - 1; only that shot aims
		/// straight at the hero.
		/// </summary>
		int shootTargetIndex = 0;  //射出哪一隻的方向
		bool bShootLeft;
		public void onShoot(StageObj targetSO, int curShoot, int maxShoot)
		{
			if (curShoot == 0)
				shootTargetIndex = UnityEngine.Random.Range(0, maxShoot);

			Hero master = (Hero)Game.theOne.curStage.getMainObj();

			float dy = UnityEngine.Mathf.Abs(pos.y - master.centerPos.y);
			float a = -Game.theOne.curStage.physicMan.gravityY;

			// t = 2·dy/a. For example, dy 4 and gravityY -20 give t 0.4, so a hero 5 units to the
			// right with no offset gives v.x = 5 / 0.4 × 0.4 = 5.
			float t = dy * 2f / a;

			float bonusX = 0;
			if (shootTargetIndex != curShoot)
			{
				// Off-target shots aim 3 to 10 units to one side of the hero, and the side
				// alternates between such shots.
				bonusX = UnityEngine.Random.Range(3f, 10f);
				if (bShootLeft)
					bonusX *= -1;

				bShootLeft = !bShootLeft;
			}

			var fs = (FlySting)Game.theOne.curStage.createObj(SID.FLY_STING);

			Talribex.Geometry.Point v = new Talribex.Geometry.Point();
			v.x = (master.centerPos.x - pos.x - (bonusX)) / t * 0.4f;
			fs.init(this, pos, v);

			// The count spans volleys, not a single volley.
			remainSting--;
			if (remainSting <= 0)
			{
				aiGraph.start("空中追蹤", aiData);
			}
		}

		Talribex.Time.Clock hitDelay = new Talribex.Time.Clock(1f);
		int remainSting = 9;
		public override void _beHitAI(StageObj activeObj, Talribex.ActSystem.AE_Overlap.HURT hurtType, Talribex.Geometry.Point force, float hurtTime, int attackDamageGate, bool bHurtFront)
		{
			base._beHitAI(activeObj, hurtType, force, hurtTime, attackDamageGate, bHurtFront);
		}

		public override void preWork(Talribex.SideScroller.StageInfo info)
		{
			base.preWork(info);

			var keyMan = info.keyMan;
		}

		//不可出現的地方
		static int[] vBlockObjID = new int[]
		{
		};

		public override void afterWork(Talribex.SideScroller.StageInfo info)
		{
			base.afterWork(info);

			doSoftBlockX(vBlockObjID, info);

			// The clock advances every frame whatever the AI is doing, so a hit can land as soon
			// as an air rush begins once a second has passed.
			hitDelay.work(info.timeInfo.timePass);
			if (aiGraph.getCurAIWork() is AIAirRush)
			{
				if (hitDelay.bEnd)
				{
					int[] vSID = new int[] { SID.HERO };

					var vSO = info.stage.getObjInType(vSID, fnFilterSO_NotDead);
					if (vSO.Count > 0)
					{
						Hero hero = (Hero)vSO[0];

						if (hero.unitAttr.bDead)
							return;

						// A dodging hero is spared without restarting the clock, so the check
						// repeats on the next frame.
						if (hero.actSys.isDodge())
						{
							return;
						}
						else
						{
							hero.bFaceRight = !bFaceRight;
							// For example, ATK 20 and a DEF rate of 0.25 give (int)(20 × 0.75) =
							// 15 HP lost; fractions are truncated.
							int dmg = (int)(unitAttr.getMonsterATK() * (1f - hero.getTotalDEFRate()));
							hero.unitAttr.HP.add(-dmg);

							hero._beHitHero(this, 0, Talribex.ActSystem.AE_Overlap.HURT.NORMAL_BACK, new Talribex.Geometry.Point(1, 0), 99.99f, 0, true);
							hero.showBloodDefault(hero.centerPos, bFaceRight);
							
							startAI("空中撤退");
							hitDelay.restart();
						}
					}
				}
			}
		}
	}
}
