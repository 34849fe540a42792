/*
 * A thrown oil bottle that breaks once: on hitting a target, on bouncing off a wall or the ground,
 * or on timeout. When it breaks, doBreak hurts and sets burning every living object of its target
 * types inside the blast area.
 */
using System.Collections.Generic;
using Talribex.ActSystem;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.SideScroller;
using Rect = Talribex.Geometry.Rect;

namespace Night
{
	// 油瓶: 往面向拋出, 碰到目標或落地就破, 範圍內的目標受傷並燒起來; bExt 時範圍較大
	public class OilBottle : FlyObj
	{
		const float THROW_FORCE_X = 12.0f;
		const float THROW_FORCE_Y = 12.0f;

		int dmg;
		bool bExt;
		bool bBroken;

		public OilBottle()
		{
			bStopXIfHitWallObj = true;
			defZ = -4f;
			mRecordMode = RecordMode.BLUE;
			selfCollideBit = 0;
			targetCollideBit = 5;
			bNoWriteEditor = true;
			bFaceRight = true;
		}

		// 由 attacker 丟出: 英雄丟的打怪物, 怪物丟的打英雄
		public void init(Talribex.SideScroller.StageObj attacker, int _dmg, bool _bExt, Point src, Point dest)
		{
			dmg = _dmg;
			bExt = _bExt;
			// A hero thrower targets Hero.vMonsterID; any other thrower targets only the hero.
			vTargetTypeID = attacker is Hero ? Hero.vMonsterID : new int[] { SID.HERO };
			Point force = new Point(dest.x - src.x, dest.y - src.y);
			if (force.x == 0 && force.y == 0)
			{
				// If source and destination are equal, the throw falls back to a fixed force of 12
				// by 12 toward bFaceRight, which the constructor sets to true.
				force = new Point(bFaceRight ? THROW_FORCE_X : -THROW_FORCE_X, THROW_FORCE_Y);
			}
			initFreeFall(attacker, "Obj/Explosive/OilBottle", "", src, force, 1);
			enableRotate("Explosive", bFaceRight ? -720f : 720f);
		}

		public override bool onHitTarget(StageObj so)
		{
			doBreak();
			return true;
		}

		public override void onBounceWallGroundObj()
		{
			doBreak();
		}

		public override void onTimeUp(StageInfo info)
		{
			doBreak();
		}

		void doBreak()
		{
			// Several callbacks can reach doBreak, so bBroken keeps the blast to one.
			if (bBroken)
			{
				return;
			}
			bBroken = true;
			bNeedDelete = true;

			EffectInfo effectInfo = EffectMan.AddEffectInternal(bExt ? "Obj/Explosive/OilBottle_explode_Big" : "Obj/Explosive/OilBottle_explode", 1f, 4f, pos, -2f, EffectInfo.FLIP.NULL);
			UnityEngine.BoxCollider2D box = effectInfo.goEffect == null ? null : effectInfo.goEffect.GetComponent<UnityEngine.BoxCollider2D>();
			float r = bExt ? 4f : 2.5f;
			// The effect's BoxCollider2D sets the area when present. Otherwise it is a square
			// around pos: with pos (10, 0) and r 2.5 it spans x 7.5 to 12.5 and y -2.5 to 2.5, and
			// r is 4 when bExt.
			Rect hurtRect = box != null ? new Rect(box) : new Rect(pos.x - r, pos.y + r, pos.x + r, pos.y - r);

			List<StageObj> vTarget = Game.theOne.curStage.getObjInType(vTargetTypeID, so => so.rect.isOverlap(hurtRect));
			foreach (StageObj so in vTarget)
			{
				StageActObj sao = so as StageActObj;
				if (sao == null || sao.unitAttr == null || sao.unitAttr.bDead)
				{
					continue;
				}
				if (sao is Hero)
				{
					// Heroes take damage through dmgHP_Hero; other units go through the arrow
					// overlap damage path.
					sao.dmgHP_Hero(dmg);
				}
				else
				{
					bool bHurtGateBreak = false;
					sao.onOverlapDamageAI_Arrow(dmg, 0, false, null, sao, AE_Overlap.HURT.NORMAL_BACK, ref bHurtGateBreak);
				}
				// Burning is added only when the thrower is a StageObj; the damage number is shown
				// either way.
				StageObj burnBy = attackerSO as StageObj;
				if (burnBy != null)
				{
					sao.addBurnEffect(burnBy);
				}
				sao.showDamageInfo(dmg);
			}
		}
	}
}
