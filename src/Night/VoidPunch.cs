/*
 * A one-off punch that hits targets near its position. The constructor starts the effect and
 * registers the object with ExtObjMan. Each work call looks for one target within 1.0 and hits it,
 * and the object ends when the effect ends.
 */
using System.Collections.Generic;
using Talribex.Effect;
using Talribex.Geometry;

namespace Night
{
	// 蛇人的虛空拳: 在 pos 放出特效, 特效還在時, 框碰到的目標各打一次
	public class VoidPunch : ExtObj
	{
		EffectInfo effectInfo;
		Point pos;
		int[] vTargetSID;
		int damage;
		int hurtGate;
		bool bFaceRight;
		List<StageActObj> vHitObj = new List<StageActObj>();

		public VoidPunch(Point _pos, int[] _vTargetSID, int _damage, int _hurtGate, EffectInfo preloadEffectInfo, bool _bFaceRight)
		{
			pos = _pos;
			vTargetSID = _vTargetSID;
			damage = _damage;
			hurtGate = _hurtGate;
			bFaceRight = _bFaceRight;
			effectInfo = EffectMan.AddEffectInternal(preloadEffectInfo);
			effectInfo.setPosition(pos);
			ExtObjMan.theOne.add(this);
		}

		public override bool isEnd()
		{
			return effectInfo.bEnd;
		}

		public override void work(float timePass)
		{
			StageActObj so = ExtShot.findTarget(effectInfo, pos, 1.0f, vTargetSID);
			// vHitObj keeps each target from being hit twice, and at most one new target is hit
			// per frame.
			if (so != null && !vHitObj.Contains(so))
			{
				vHitObj.Add(so);
				ExtShot.hit(effectInfo, so, null, bFaceRight, damage, hurtGate);
			}
		}

		public override void release()
		{
			// Release fades the effect out rather than deleting it.
			effectInfo.beginFade();
		}
	}
}
