/*
 * Falling mud projectile. init places it, starts a free fall with its own animation and keeps the
 * effect info to pass on at impact. When it lands, afterWork creates a SlowArea at its position
 * that only affects SID.HERO objects, then deletes the ball. castPreloadEffectInfo is built once
 * and shared by all mud balls.
 */
using Talribex.SideScroller;
using Talribex.Time;

using Talribex.Physic;
using Talribex.ActSystem;
using Talribex.Overlap;
using Talribex.Effect;
using Talribex.Geometry;

namespace Night
{

public class MudBall : FlyObj {
	static public EffectInfo castPreloadEffectInfo;
	
	// 可碰到的拌體
	int[] vBlockObjID = new int[]{ SID.HERO };

	EffectInfo preloadMudInfo;
	
	public MudBall()
	{
		bCheckPlatform = true;
		bStopXIfHitWallObj = true;

		vTargetTypeID = Hero.vAllUnitID;

		defZ = -4;
		mRecordMode = RecordMode.BLUE;

		selfCollideBit = 0;
		targetCollideBit = 5;

		bNoWriteEditor = true;

		bFaceRight = true;
	}
	//---------------------------------------------------------------
	
	public  void init(Point initPos, Point initForce, int[] vTargetID, EffectInfo _preloadMudInfo)
	{
		setPos(initPos);
		preloadMudInfo = _preloadMudInfo;

		initFreeFall(this, "Obj/Explosive/MudBall", "", initPos, initForce, 1);

		vTargetTypeID = vTargetID;
		
		if (castPreloadEffectInfo == null) {
			castPreloadEffectInfo = new EffectInfo();
			castPreloadEffectInfo.effectPathName = "Obj/Explosive/MudBall_Area";
			castPreloadEffectInfo.maxEmitTime = 99999;
			castPreloadEffectInfo.maxLeftTime = 0.1f;
			castPreloadEffectInfo.preCreateFreeGameObject();
		}
	}
	//---------------------------------------------------------------

	public bool fnObjInRect(StageObj so) {
		{
			// Dead or dodging actors are never counted.
			if (so is StageActObj) {
				StageActObj obj = so as StageActObj;
				if (obj.unitAttr.bDead) {
					return false;
				}
				if (obj.actSys.isDodge()) {
					return false;
				}
			}
		}

		// The test box is this rect with its bottom edge lowered by size.y, so it reaches below
		// the ball.
		Rect r = rect;
		r.bottom -= size.y;
		if (so.rect.isOverlap(r)) {
			return true;
		}
		return false;
	}
	//---------------------------------------------------------------
	
	public override bool onHitTarget(StageObj so)
	{
		return true;
	}
	//---------------------------------------------------------------
	
	public override void onTimeUp(StageInfo info)
	{
	}
	//---------------------------------------------------------------
	
	public override void preWork(StageInfo info)
	{
		base.preWork(info);
	}
	//---------------------------------------------------------------
	
	public override void afterWork(StageInfo info)
	{
		base.afterWork(info);

		// 落地
		if (bOnGroundOrObj) {
			// preloadMudInfo, taken in init, is handed to the SlowArea.
			new SlowArea(vBlockObjID, pos, 4.5f, 0.4f, 1, preloadMudInfo);
			bNeedDelete = true;
		}
	}
	//---------------------------------------------------------------
}


} // namespace Night
