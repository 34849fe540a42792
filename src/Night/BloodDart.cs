/*
 * A spell dart that flies in a straight line from a start point toward a target and damages the
 * first living, non-dodging unit it overlaps. init compares the cast time with the maximum time to
 * choose the big or normal animation, and the same comparison later chooses the impact effect.
 * afterWork ends the dart on timeout, on ground, on a wall or on a hit. It then counts down
 * deleteTime before deletion, so the particles can fade.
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
	public class BloodDart : StageObj
	{
		private bool bHitHero;

		private Clock lifeClock = new Clock(2f);

		/// <summary>
		/// Grace period after the dart ends, counted down in afterWork before the object is
		/// deleted.
		/// </summary>
		private float deleteTime = 2f;

		private float castSpellTime;

		private float maxSpellTime;

		private bool bEnd;

		private string hideGOName = "";

		private const float MAX_HURT_TIME = 4f;

		public BloodDart()
		{
			gravityScale = 0f;
			defZ = -4f;
			enableMoveControl(true);
			moveControl.setFromToRelativeDefPos(default(Point), new Point(1f, 2f));
			mRecordMode = RecordMode.BLUE;
			targetCollideBit = 9;
			bNoWriteEditor = true;
			bFaceRight = true;
			aniObj.show(true);
		}

		public void init(Point fromPos, Point targetPos, bool _bHitHero, string _hideGOName, float _castSpellTime, float _maxSpellTime)
		{
			castSpellTime = _castSpellTime;
			maxSpellTime = _maxSpellTime;
			hideGOName = _hideGOName;
			// Facing depends only on the horizontal order of the two points, and the model is
			// rotated to match.
			bFaceRight = fromPos.x < targetPos.x;
			if (castSpellTime >= maxSpellTime)
			{
				loadAniFile("Effect/Spells/BloodDartB_Big");
			}
			else
			{
				loadAniFile("Effect/Spells/BloodDartB");
			}
			if (bFaceRight)
			{
				aniObj.getUnityGO().transform.localRotation = UnityEngine.Quaternion.Euler(0f, -90f, 90f);
			}
			else
			{
				aniObj.getUnityGO().transform.localRotation = UnityEngine.Quaternion.Euler(0f, 90f, 90f);
			}
			bHitHero = _bHitHero;
			startMove(fromPos, targetPos);
			lifeClock.restart();
		}

		private void startMove(Point fromPos, Point targetPos)
		{
			setPos(fromPos);
			moveControl.setFromToAbsPos(fromPos, targetPos);
			moveControl.mode = MoveControl.MODE.FORWARD;
			moveControl.speed = 10f;
			aniObj.show(true);
		}

		public override void preWork(StageInfo info)
		{
			base.preWork(info);
		}

		private void onEnd()
		{
			bEnd = true;
			enableMoveControl(false);
			aniObj.fadeParticle();
			// Hides the named child object of the animation when the dart stops without hitting
			// anything.
			aniObj.hideChild(hideGOName);
		}

		/// <summary>
		/// Filter for targets. Action objects pass only if they are alive and not dodging; other
		/// objects skip those checks. The object's rect must then overlap the dart's rect, with the
		/// dart's bottom edge moved by its own height.
		/// </summary>
		public bool fnObjInRect(StageObj so)
		{
			if (so is StageActObj)
			{
				StageActObj stageActObj = (StageActObj)so;
				if (stageActObj.unitAttr.bDead)
				{
					return false;
				}
				if (stageActObj.actSys.isDodge())
				{
					return false;
				}
			}
			Rect rect = this.rect;
			rect.bottom -= size.y;
			if (((Geometry2D)so.rect).isOverlap((Geometry2D)rect))
			{
				return true;
			}
			return false;
		}

		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);
			if (bEnd)
			{
				deleteTime -= info.timeInfo.timePass;
				if (deleteTime <= 0f)
				{
					bNeedDelete = true;
				}
				return;
			}
			lifeClock.work(info.timeInfo.timePass);
			if (lifeClock.bEnd || bOnGroundOrObj || bWall)
			{
				onEnd();
				return;
			}
			// bHitHero switches the search from the monster IDs to the hero alone.
			int[] tid = ((!bHitHero) ? Hero.vMonsterID : new int[1] { SID.HERO });
			List<StageObj> objInType = info.stage.getObjInType(tid, fnObjInRect);
			if (objInType.Count > 0)
			{
				StageObj stageObj = objInType[0];
				// A flat 80 HP loss regardless of cast time, applied only to the first object in
				// the list.
				stageObj.unitAttr.HP.add(-80);
				// A unit that this hit kills also gets the hit reaction, with the stage's main
				// object as the source.
				if (stageObj.unitAttr.bDead && stageObj is StageActObj)
				{
					((StageActObj)stageObj)._beHitAI(info.stage.getMainObj(), AE_Overlap.HURT.NORMAL_BACK, default(Point), 99.99f, 30, true);
				}
				aniObj.fadeParticle();
				enableMoveControl(false);
				// bEnd is set directly rather than through onEnd, so the child object is not
				// hidden. The same deletion countdown follows.
				bEnd = true;
				if (castSpellTime >= maxSpellTime)
				{
					EffectMan.AddEffectInternal("Effect/Spells/BloodDartC_Big", 4f, 2f, stageObj.pos, 0f, EffectInfo.FLIP.NULL);
				}
				else
				{
					EffectMan.AddEffectInternal("Effect/Spells/BloodDartC", 4f, 2f, stageObj.pos, 0f, EffectInfo.FLIP.NULL);
				}
			}
		}
	}
}
