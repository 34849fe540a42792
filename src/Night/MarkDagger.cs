/*
 * Projectile that flies from a start point toward a target at speed 20 under moveControl, with no
 * gravity. afterWork deletes it when it touches ground, an object or a wall, or after two seconds.
 * It is also deleted with an explosion effect as soon as any living MINION_A or MINION_B exists on
 * the stage.
 */
using UnityEngine;

using Talribex.SideScroller;
using Talribex.Overlap;
using Talribex.Physic;
using Talribex.Time;
using Talribex.Effect;
using Talribex.Geometry;
using System.Collections.Generic;

namespace Night
{

public class MarkDagger : StageObj {
	Clock lifeClock = new Clock(2);
	
	public MarkDagger() {
		gravityScale = 0;

		defZ = -4;

		enableMoveControl(true);
		moveControl.setFromToRelativeDefPos(new Point(0, 0), new Point(1, 2));

		mRecordMode = RecordMode.BLUE;
		targetCollideBit = 9;

		bNoWriteEditor = true;

		loadAniFile("Obj/mark_dagger");

		bFaceRight = true;
		aniObj.show(true);
	}
	//--------------------------------------------------------------
	
	public void init(Hero _hero, Point fromPos, Point targetPos) {
		startMove(fromPos, targetPos);
		
		lifeClock.restart();
	}

	void startMove(Point fromPos, Point targetPos) {
		setPos(fromPos);
		
		moveControl.setFromToAbsPos(fromPos, targetPos);
		
		moveControl.mode = MoveControl.MODE.FORWARD;
		moveControl.speed = 20;
		
		aniObj.show(true);
	}
	//--------------------------------------------------------------
	
	public override void preWork(StageInfo info) {
		base.preWork(info);
	}
	//--------------------------------------------------------------
	
	public override void afterWork(StageInfo info) {
		base.afterWork(info);

		lifeClock.work(info.timeInfo.timePass);

		// 碰到東西或超過時間, 消去 dagger
		if (bOnGroundOrObj || bWall || lifeClock.bEnd) {
			bNeedDelete = true;
		}

		// Mirrors the model along z by facing, every frame.
		aniObj.getUnityGO().transform.localScale = new Vector3(1, 1, bFaceRight?1:-1);

		// 場上有敵人, 消去 dagger 並產生爆炸特效
		int[] vID = new int[]{ SID.MINION_A, SID.MINION_B };
		
		// This counts living targets on the whole stage, not contact with the dagger.
		List<StageObj> listTarget = info.stage.getObjInType(vID, fnFilterSO_NotDead);
		
		if (listTarget.Count > 0) {
			bNeedDelete = true;
			EffectMan.AddEffectInternal("Obj/mark_dagger_explode", 2, 2, centerPos, 0, EffectInfo.FLIP.NULL);
		}
	}
	//--------------------------------------------------------------
}


} // namespace Night
