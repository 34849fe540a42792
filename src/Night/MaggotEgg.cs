/*
 * Egg monster that rolls along the ground until bornClock ends, then plays its 誕生 act and hatches
 * a Maggot. preWork drives all of it. While rolling, the egg is shifted and its PRS child spun.
 * When hatching, the Maggot is spawned once the birth act is over and the egg's HP is zeroed. In
 * the dead branch, the egg is hidden and deleted after deadClock's two seconds. Each overlap
 * halves the roll speed and plays a hurt act.
 */
using Talribex.SideScroller;
using Talribex.Time;

using Talribex.Physic;
using Talribex.ActSystem;
using Talribex.Overlap;
using Talribex.Effect;

using UnityEngine;

namespace Night
{

public class MaggotEgg : StageActObj {
	enum MODE {
		NORMAL,
		BORN
	}

	MODE mode;
	Maggot maggot;
	
	RangeClock bornClock = new RangeClock(4, 7);
	
	Clock moveClock = new Clock(2);
	float initSpeed = 10;
	float endSpeed;

	Clock deadClock = new Clock(2);

	GameObject goPRS;
	float rotateZ = 0;
	
	public MaggotEgg() {
		defZ = 0;

		bSummonDelete = true;
		bNoDir = true;

		bNoHurtPause = true;
		
		filePathName = "Character/MaggotEgg";
		mRecordMode = RecordMode.BLUE;
		targetCollideBit = 9;

		queryPassiveOverlap(4);		// 3 和 4 為 AI_NPC 區域

		queryUnitAttr(true);

		// Unity's integer Range excludes the upper bound, so the starting roll speed is a whole
		// number from 5 to 24.
		initSpeed = Random.Range(5, 25);
		
		addAIGraph(new MaggotEggAI());

		bNoWriteEditor = true;
	}
	//---------------------------------------------------------------
	
	public override void onOverlap(OverlapObj activeOO, OverlapObj passiveOO, object passiveObj) {
		// Halving compounds: two overlaps take a speed of 20 down to 5.
		initSpeed /= 2;
		actSys.startAct("受傷/正面");
	}
	public override void onPassiveOverlap(AE_Overlap attackAeop, object activeObj, object passiveObj) {
	}

	public override void preWork(StageInfo info) {
		base.preWork(info);

		// Set every frame, so the speed below is always negated.
		bFaceRight = false;

		if (unitAttr.bDead) {
			aniObj.show(false);
			
			deadClock.work(info.timeInfo.timePass);
			if (deadClock.bEnd) {
				bNeedDelete = true;
			}
			
			return;
		}

		if (mode == MODE.BORN) {
			// maggot also acts as a once-only guard, so each egg spawns a single Maggot.
			if (actSys.curAct.name!="誕生" && maggot==null) {
				maggot = info.stage.createObjNextFrame(SID.MAGGOT, pos, false, false) as Maggot;
				maggot.bNoDropItem = true;
				maggot.bNoDropMoney = true;
				maggot.bNoInitHide = true;
				maggot.bSummonDelete = true;

				maggot.aiGraph.bRetreatIfBossFight = false;

				maggot.aiData.targetObj = info.stage.getMainObj();

				maggot.setBornByEgg();

				maggot.setPos(pos);
				// The Maggot's HP is its max scaled by the egg's HP.rate; with rate 0.5 and a max
				// of 80 it starts at 40.
				maggot.unitAttr.HP.cur = (int)(maggot.unitAttr.HP.max*unitAttr.HP.rate);
				maggot.setBornByEgg();

				unitAttr.HP.cur = 0;
				maggot.unitAttr.EXP = 0;

				aniObj.show(false);
			}
		}
		else {
			bornClock.work(info.timeInfo.timePass);
			if (bornClock.bEnd) {
				mode = MODE.BORN;
				actSys.startAct("誕生");

				showBloodDefault(centerPos, bFaceRight);
			}
			else {
				moveClock.work(info.timeInfo.timePass);
				
				// Linear blend by moveClock.rate; with initSpeed 10 and endSpeed at its default 0,
				// a rate of 0.5 gives 5, negated to -5.
				float speed = initSpeed + (endSpeed-initSpeed)*moveClock.rate;
				if (!bFaceRight) {
					speed = -speed;
				}
				addExtShift(speed, 0);

				// The spin grows by speed × frame time × 100 degrees; at speed -5 and 0.02 s per
				// frame that is -10 degrees.
				rotateZ += speed * info.timeInfo.timePass * 100;
				// The PRS child is looked up each frame until found, then cached.
				if (goPRS==null) {
					goPRS = aniObj.getGO("PRS");
				}
				if (goPRS != null) {
					goPRS.transform.localRotation = Quaternion.Euler(0, 0, rotateZ);
				}
			}
		}
	}
	//---------------------------------------------------------------
	
	public override void afterWork(StageInfo info)
	{
		base.afterWork(info);
	}
}


} // namespace Night
