/*
 * A thrown, bouncing bomb that explodes when the base class reports its time is up. The explosion
 * damages units in the blast box and breaks destructible terrain and breakable objects. init
 * configures the bounce and the spin, and onTimeUp calls doExplode. doExplode takes the blast area
 * from the collider of the spawned explosion effect, so nothing is hurt before that effect exists.
 * afterWork skips the soft block push on its first run.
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
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Night
{
	public class Bomb : FlyObj
	{
		private Rect bombHurtRect;

		private int dmg = 20;

		/// <summary>
		/// Hurt gate passed with every hit. init overwrites it together with dmg.
		/// </summary>
		private int atkHurtGate = 20;

		private string explodePrefabName = "Obj/Explosive/BombShockWave";

		/// <summary>
		/// The soft block push against blocking objects is skipped on the first afterWork and
		/// applied on every run after that.
		/// </summary>
		private bool bSkipSoftBlockOnce = true;

		public Bomb()
		{
			bFarDelete = true;
			bCheckPlatform = false;
			bStopXIfHitWallObj = true;
			vTargetTypeID = Hero.vAllUnitID;
			defZ = -4f;
			mRecordMode = RecordMode.BLUE;
			selfCollideBit = 0;
			targetCollideBit = 5;
			softBlock = PhysicObj.SOFT_BLOCK.SOFT;
			bNoWriteEditor = true;
			bFaceRight = true;
		}

		public void init(StageObj attackerSO, int _dmg, bool bBigBomb, int _atkHurtGate, Point initPos, Point initForce)
		{
			atkHurtGate = _atkHurtGate;
			dmg = _dmg;
			if (bBigBomb)
			{
				// bBigBomb only chooses the explosion prefab. The damage still comes from _dmg.
				explodePrefabName = "Obj/Explosive/BombShockWave_Big";
			}
			else
			{
				explodePrefabName = "Obj/Explosive/BombShockWave";
			}
			setPos(initPos);
			initBounce(attackerSO, 2f, "Obj/Explosive/Bomb", initPos, initForce, new Point(0.6f, 0.6f));
			// The spin sign follows the horizontal throw direction. A zero or leftward force spins
			// in the negative direction.
			if (initForce.x > 0f)
			{
				enableRotate("Explosive", 1570.796f);
			}
			else
			{
				enableRotate("Explosive", -1570.796f);
			}
		}

		public bool fnObjInRect(StageObj so)
		{
			if (!ItemSpell.CheckCanHitTarget(Game.theOne.curStage.getMainObj(), so))
			{
				return false;
			}
			Rect rect = this.rect;
			rect.bottom -= size.y;
			if (((Geometry2D)so.rect).isOverlap((Geometry2D)rect))
			{
				return true;
			}
			return false;
		}

		public override bool onHitTarget(StageObj so)
		{
			return true;
		}

		public override void onBounceWallGroundObj()
		{
		}

		/// <summary>
		/// Filter for the blast. Hittable, living action objects are tested with their passive hurt
		/// box, which is refreshed first. Other objects test their plain rect against the blast
		/// box.
		/// </summary>
		public bool _fnObjInRect(StageObj so)
		{
			if (!ItemSpell.CheckCanHitTarget(Game.theOne.curStage.getMainObj(), so))
			{
				return false;
			}
			if (so is StageActObj)
			{
				StageActObj stageActObj = (StageActObj)so;
				if (stageActObj.unitAttr.bDead)
				{
					return false;
				}
				stageActObj.passiveOverlapObj.updateBoxRect();
				if (((CollisionObj)stageActObj.passiveOverlapObj).checkOverlap((Geometry2D)bombHurtRect))
				{
					return true;
				}
				return false;
			}
			if (((Geometry2D)so.rect).isOverlap((Geometry2D)bombHurtRect))
			{
				return true;
			}
			return false;
		}

		private void doExplode()
		{
			bNeedDelete = true;
			Game.theOne.curStage.camera.beginShake(SHAKE.LARGE);
			EffectInfo effectInfo = EffectMan.AddEffectInternal(explodePrefabName, 1f, 4f, pos, -2f, EffectInfo.FLIP.NULL);
			// The blast area is read from the collider of the explosion prefab, so the effect must
			// be created before any overlap test.
			bombHurtRect = new Rect(effectInfo.goEffect.GetComponent<UnityEngine.BoxCollider2D>());
			// The bomb is resized to 6 by 4 and the bottom edge is moved by one unit, giving the
			// area in which destructive terrain breaks.
			setSize(6f, 4f);
			Rect r = this.rect;
			r.bottom--;
			Game.theOne.curStage.layerMan.breakDestructive(r, true);
			int[] tid = Hero.vAllUnitID;
			List<StageObj> objInType = Game.theOne.curStage.getObjInType(tid, _fnObjInRect);
			foreach (StageObj item in objInType)
			{
				// Units not yet in battle, and non-action objects, are skipped entirely.
				if (!(item is StageActObj) || !item.bBeginBattle)
				{
					continue;
				}
				StageActObj stageActObj = (StageActObj)item;
				Point point = default(Point);
				point.x = 15f;
				point.y = 20f;
				// Mouse nests, bosses and units that do not turn when hurt keep their facing.
				if (!(item is MouseNest) && !stageActObj.bBoss && stageActObj.bNeedHurtThenTurn)
				{
					item.faceTo(this);
				}
				// The hero takes the knockback hit first and the HP damage second. Other units go
				// through the AI damage path and then the AI hit reaction.
				if (item is Hero)
				{
					stageActObj._beHitHero(this, 0f, AE_Overlap.HURT.HIT_FALL_BACK, point, 99.99f, atkHurtGate, true);
					stageActObj.dmgHP_Hero(dmg);
				}
				else
				{
					bool applyCrit = false;
					AE_Overlap atkOpr = default(AE_Overlap);
					stageActObj.onOverlapDamageAI_Arrow(dmg, atkHurtGate, false, atkOpr, item, AE_Overlap.HURT.NORMAL_BACK, ref applyCrit);
					float pushRate = 1f;
					stageActObj._beHitAI(null, AE_Overlap.HURT.NORMAL_BACK, default(Point), pushRate, atkHurtGate);
				}
				// The damage number is shown for every unit hit, the hero included.
				stageActObj.showDamageInfo(dmg);
			}
			// A second pass, using the same blast filter, breaks breakable objects of both kinds.
			tid = new int[2] { SID.BREAKABLE_A, SID.BREAKABLE_B };
			List<StageObj> objInType2 = Game.theOne.curStage.getObjInType(tid, _fnObjInRect);
			foreach (StageObj item2 in objInType2)
			{
				if (item2 is BreakableA)
				{
					((BreakableA)item2).startBreak(this);
				}
				else if (item2 is BreakableB)
				{
					((BreakableB)item2).startBreak(this);
				}
			}
		}

		public override void onTimeUp(StageInfo info)
		{
			doExplode();
		}

		public override void preWork(StageInfo info)
		{
			base.preWork(info);
		}

		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);
			if (bSkipSoftBlockOnce)
			{
				bSkipSoftBlockOnce = false;
			}
			else
			{
				doSoftBlockX(Hero.vBlockObjID, info);
			}
		}
	}
}
