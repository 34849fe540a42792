/*
 * A thrown blood projectile. It flies sideways, latches onto the first hittable monster it
 * touches, circles that monster while dealing damage in ticks, and then explodes and scatters heal
 * seeds. In AIR, preWork pushes it forward and afterWork searches for a target. In TO_CENTER,
 * afterWork runs the orbit and the damage ticks. init must run first: it builds the shared effect
 * templates on first use and creates the sting effect, whose box collider is the hit area used by
 * the target filter.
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
	public class BloodBomb : StageObj
	{
		/// <summary>
		/// Filter for the monster search. It accepts an object only if the stage's main object may
		/// hit it and its rect overlaps the sting effect's box collider.
		/// </summary>
		private struct IF_DO_EXECUTION : Stage.IF_OBJ_FILTER
		{
			public BloodBomb bloodBomb;

			public bool func(StageObj so)
			{
				if (!ItemSpell.CheckCanHitTarget(Game.theOne.curStage.getMainObj(), so))
				{
					return false;
				}
				Talribex.Geometry.Rect rect = new Talribex.Geometry.Rect(bloodBomb.hurtBox2D);
				if (((Geometry2D)so.rect).isOverlap((Geometry2D)rect))
				{
					return true;
				}
				return false;
			}
		}

		private enum MODE
		{
			AIR,
			TO_CENTER
		}

		/// <summary>
		/// Effect templates shared by every bomb. They are built once, on the first init call, and
		/// reused afterwards.
		/// </summary>
		private static EffectInfo preloadStingEffectInfo;

		private static EffectInfo preloadExplodeEffectInfo;

		private MODE mode;

		private Clock lifeClock = new Clock(1f);

		private float speedX = 20f;

		private EffectInfo stingEffectInfo;

		private int heal;

		private int hitDamage = 1;

		private Clock dmgTickClock = new Clock(1f);

		/// <summary>
		/// Number of damage ticks dealt so far. doExplode spawns one heal seed per tick, so a bomb
		/// that explodes before any tick spawns none.
		/// </summary>
		private int dmgCounter;

		private const int MAX_DMG_COUNTER = 4;

		private BoxCollider2D hurtBox2D;

		private IF_DO_EXECUTION ifde;

		private Point curPos;

		private StageActObj targetObj;

		private float curRotateDegree;

		public BloodBomb()
		{
			bFarDelete = true;
			defZ = -4f;
			softBlock = PhysicObj.SOFT_BLOCK.NO;
			mRecordMode = RecordMode.BLUE;
			targetCollideBit = 1;
			bNoWriteEditor = true;
			bFaceRight = true;
			aniObj.show(true);
		}

		public void init(int _hitDamage, int _heal, Point fromPos, bool bFaceRight)
		{
			heal = _heal;
			hitDamage = _hitDamage;
			setPos(fromPos);
			lifeClock.setMax(2f);
			lifeClock.restart();
			aniObj.show(false);
			if (preloadStingEffectInfo == null)
			{
				preloadStingEffectInfo = new EffectInfo();
				preloadStingEffectInfo.effectPathName = "Obj/BloodBomb";
				preloadStingEffectInfo.maxEmitTime = 99999f;
				preloadStingEffectInfo.maxLeftTime = 0.1f;
				preloadStingEffectInfo.preCreateFreeGameObject();
				preloadExplodeEffectInfo = new EffectInfo();
				preloadExplodeEffectInfo.effectPathName = "Obj/BloodBomb_explode";
				preloadExplodeEffectInfo.maxEmitTime = 0.5f;
				preloadExplodeEffectInfo.maxLeftTime = 0.1f;
				preloadExplodeEffectInfo.preCreateFreeGameObject();
			}
			preloadStingEffectInfo.setPosition(fromPos);
			stingEffectInfo = EffectMan.AddEffectInternal(preloadStingEffectInfo);
			if (stingEffectInfo != null)
			{
				stingEffectInfo.bAutoRelease = true;
			}
			hurtBox2D = stingEffectInfo.goEffect.GetComponent<BoxCollider2D>();
			speedX = 25f;
			// Upward kick for the throw. Gravity is switched off only once a target is caught.
			addForceY(15f);
		}

		public override void preWork(StageInfo info)
		{
			base.preWork(info);
			switch (mode)
			{
			case MODE.AIR:
				// Moves speedX per step in the facing direction, but only in AIR. In TO_CENTER,
				// afterWork sets the position directly.
				if (bFaceRight)
				{
					addExtShift(speedX, 0f);
				}
				else
				{
					addExtShift(0f - speedX, 0f);
				}
				break;
			case MODE.TO_CENTER:
				break;
			}
		}

		public override void release()
		{
			base.release();
			stingEffectInfo.release();
		}

		private void doExplode()
		{
			preloadExplodeEffectInfo.setPosition(pos);
			EffectMan.AddEffectInternal(preloadExplodeEffectInfo);
			stingEffectInfo.beginFade();
			// The object is only marked for deletion here, so the heal seed loop below still runs
			// from the final position.
			bNeedDelete = true;
			for (int i = 0; i < dmgCounter; i++)
			{
				((HealSeed)Game.theOne.curStage.createObj(Night.SID.HEAL_SEED)).init(heal, pos, UnityEngine.Random.Range(-12, 12), UnityEngine.Random.Range(8, 12));
			}
		}

		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);
			switch (mode)
			{
			case MODE.AIR:
				if (stingEffectInfo != null)
				{
					stingEffectInfo.setPosition(pos);
				}
				// Only monster type IDs are searched, and the first object that passes the filter
				// becomes the target.
				int[] tid = Hero.vMonsterID;
				ifde.bloodBomb = this;
				StageObj stageObj = info.stage.getOneObjInType(tid, ifde);
				if (stageObj != null)
				{
					mode = MODE.TO_CENTER;
					targetObj = stageObj as StageActObj;
					gravityScale = 0f;
					// The orbit starts from the bomb's current position. Its starting angle is
					// taken from the target center and the bomb position, so motion continues from
					// where the bomb struck.
					curPos = pos;
					Point point = targetObj.centerPos;
					curRotateDegree = Math.getDegree(point, pos);
				}
				// Touching ground or an object while in flight explodes the bomb with dmgCounter
				// still at zero, so no heal seeds appear.
				if (bOnGroundOrObj)
				{
					doExplode();
				}
				break;
			case MODE.TO_CENTER:
			{
				// If the target is already dead, the bomb explodes early and keeps whatever ticks
				// it has counted.
				if (targetObj.unitAttr.bDead)
				{
					doExplode();
					break;
				}
				dmgTickClock.work(info.timeInfo.timePass);
				if (dmgTickClock.bEnd)
				{
					dmgCounter++;
					// Each tick deals a quarter of hitDamage using integer division. For example,
					// hitDamage 10 gives 2 per tick and 8 over four ticks, while any hitDamage
					// below 4 deals 0.
					int num = hitDamage / 4;
					bool applyCrit = false;
					AE_Overlap atkOpr = default(AE_Overlap);
					targetObj.onOverlapDamageAI_Arrow(num, 0, false, atkOpr, targetObj, AE_Overlap.HURT.NORMAL_BACK, ref applyCrit);
					if (targetObj.unitAttr.bDead)
					{
						targetObj.startAI("死亡");
					}
					// After the fourth tick the bomb explodes instead of restarting the clock, so
					// at most four heal seeds spawn.
					if (dmgCounter < MAX_DMG_COUNTER)
					{
						dmgTickClock.restart();
					}
					else
					{
						doExplode();
						break;
					}
				}
				// The orbit angle advances 180 degrees per second, a full turn every two seconds,
				// around a point 2 units from the target center.
				curRotateDegree += 180f * info.timeInfo.timePass;
				Point point = targetObj.centerPos;
				float num2 = Math.degreeToRad(curRotateDegree);
				point.x += 2f * Mathf.Cos(num2);
				point.y += 2f * Mathf.Sin(num2);
				float num3 = curPos.getDistance(point);
				// The chase speed is four times the remaining distance, with a floor of 2 once
				// within 2 units. For example, 5 units away moves at 20 per second and 1 unit away
				// moves at 2 per second.
				num3 = ((!(num3 < 2f)) ? (num3 * 4f) : 2f);
				curPos.moveTo(point, num3 * info.timeInfo.timePass);
				setPos(curPos);
				if (stingEffectInfo != null)
				{
					stingEffectInfo.setPosition(curPos);
				}
				break;
			}
			}
		}
	}
}
