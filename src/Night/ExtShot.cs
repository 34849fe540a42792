/*
 * Shared helpers for effect projectiles moved by code. preload builds a reusable effect template,
 * findTarget picks a target inside the effect's box, and hit applies the damage.
 */
using Talribex.Effect;
using Talribex.Geometry;
using UnityEngine;
using Rect = Talribex.Geometry.Rect;

namespace Night
{
	// 用程式飛的特效彈 (ExtObj) 共用: 找特效框碰到的目標, 打中時的傷害
	public static class ExtShot
	{
		public static readonly int[] vHeroSID = { SID.HERO };

		public static EffectInfo preload(string effectPathName, float maxEmitTime, float maxLeftTime)
		{
			EffectInfo info = new EffectInfo();
			info.effectPathName = effectPathName;
			info.maxEmitTime = maxEmitTime;
			info.maxLeftTime = maxLeftTime;
			info.localZ = -2.0f;
			info.preCreateFreeGameObject();
			return info;
		}

		// 特效上的框 (沒有框時用 pos 周圍 r 的方塊) 碰到的目標: 活著且不在閃避中
		public static StageActObj findTarget(EffectInfo effect, Point pos, float r, int[] vTargetSID)
		{
			BoxCollider2D box = effect.goEffect == null ? null : effect.goEffect.GetComponentInChildren<BoxCollider2D>();
			// The fallback square is 2r wide and centred on pos, so r 0.3 covers x from pos.x -
			// 0.3 to pos.x + 0.3.
			Rect rect = box != null ? new Rect(box) : new Rect(pos.x - r, pos.y + r, pos.x + r, pos.y - r);
			StageActObj so = Game.theOne.curStage.getObjInRectNotDead(vTargetSID, rect) as StageActObj;
			// A target found mid-dodge counts as no target, so a caller such as BounceDart carries
			// on flying.
			if (so == null || so.actSys.isDodge())
			{
				return null;
			}
			return so;
		}

		// 打中: 用特效上的 DamageCom; damage, hurtGate >= 0 時蓋過它的值, 沒有 DamageCom 時直接扣血
		public static void hit(EffectInfo effect, StageActObj target, Talribex.SideScroller.StageObj attacker, bool bFaceRight, int damage, int hurtGate)
		{
			DamageCom com = effect.goEffect == null ? null : effect.goEffect.GetComponentInChildren<DamageCom>();
			if (com != null)
			{
				// A negative damage or hurtGate leaves the DamageCom's own value in place;
				// BounceDart's hurtGate of -1 relies on this.
				if (damage >= 0)
				{
					com.damage = damage;
				}
				if (hurtGate >= 0)
				{
					com.hurtGate = hurtGate;
				}
				com.setInitDir(attacker, bFaceRight);
				com.applyHit(target);
			}
			else if (damage > 0)
			{
				// Without a DamageCom, a hurtGate below zero is passed as 0, so -1 becomes 0, and
				// zero damage does nothing.
				if (target is Hero)
				{
					target.dmgHP_Hero(damage, StageObj.LOST_HP.HIT, System.Math.Max(hurtGate, 0), true);
				}
				else
				{
					target.dmgHP_Monster(damage, StageObj.LOST_HP.HIT, System.Math.Max(hurtGate, 0));
				}
			}
		}
	}
}
