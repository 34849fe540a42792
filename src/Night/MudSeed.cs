/*
 * Falling seed that sprouts a MudTentacle where it lands. It passes through soft blocks and
 * ignores platforms. On landing, it builds the tentacle, aims it at the main object, starts its
 * chase AI and entrance act, then deletes itself.
 */
using Talribex.SideScroller;
using Talribex.Time;

using Talribex.Physic;
using Talribex.ActSystem;
using Talribex.Overlap;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.AI;

namespace Night
{

public class MudSeed : FlyObj {
	static public EffectInfo castPreloadEffectInfo;
	
	// 可碰到的拌體
	int[] vBlockObjID = new int[]{ SID.HERO };
	
	public MudSeed()
	{
		bCheckPlatform = false;
		bStopXIfHitWallObj = true;

		vTargetTypeID = Hero.vAllUnitID;

		defZ = -4;
		mRecordMode = RecordMode.BLUE;

		selfCollideBit = 0;
		targetCollideBit = 5;

		softBlock = PhysicObj.SOFT_BLOCK.SOFT;	// 穿過路燈柱

		bNoWriteEditor = true;

		bFaceRight = true;
	}
	//---------------------------------------------------------------
	
	public  void init(StageObj attackerSO, Point initPos, Point initForce, int[] vTargetID)
	{
		setPos(initPos);

		// Unlike MudBall, the attacker rather than the seed is passed as owner of the free fall.
		initFreeFall(attackerSO, "Obj/Explosive/MudSeed", "", initPos, initForce, 1);

		vTargetTypeID = vTargetID;
		
		
		if (castPreloadEffectInfo == null) {
			castPreloadEffectInfo = new EffectInfo();
			castPreloadEffectInfo.effectPathName = "Obj/Explosive/MudSeed_Area";
			castPreloadEffectInfo.maxEmitTime = 99999;
			castPreloadEffectInfo.maxLeftTime = 0.1f;
			castPreloadEffectInfo.preCreateFreeGameObject();
		}
	}
	//---------------------------------------------------------------

	public bool fnObjInRect(StageObj so) {
		{
			// Dead or dodging actors are never counted; the test box then reaches below the seed
			// by size.y.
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
			MudTentacle mudTentacle = info.stage.createObj(SID.MUD_TENTACLE) as MudTentacle;

			// The tentacle is runtime-only and takes the landing point as its default position
			// before being reset and entered into the stage.
			mudTentacle.bNoWriteEditor = true;
			mudTentacle.defPos = pos;
			mudTentacle.reset();
			mudTentacle.resetToDefPos();
			mudTentacle.onEnterStage(Game.theOne.curStage);

			mudTentacle.aiData.targetObj = Game.theOne.curStage.getMainObj();
			// The chase work is started directly with the main object as target, then told to play
			// the 出場 box act alongside the tentacle's own 出場 act.
			mudTentacle.aiGraph.start("地面追擊", mudTentacle.aiData);

			AIGroundChase2 aiWork = mudTentacle.aiGraph.getAIWork("地面追擊") as AIGroundChase2;

			mudTentacle.actSys.startAct("出場");
			aiWork.startBoxAct_IDName("出場", mudTentacle.aiData);

			bNeedDelete = true;
		}
	}
	//---------------------------------------------------------------
}


} // namespace Night
