/*
 * Thrown light that the camera follows. init places it, gives it a vertical force with half
 * gravity and makes it the camera target. While in FALL, preWork shifts it sideways by
 * initForce.x. It switches to FADE when it lands or drops 36 units below its start, and is deleted
 * one second later. The camera returns to the main object at that point, on release, or earlier if
 * left or right is pressed once canWalkTime has passed.
 */
using Talribex.SideScroller;
using Talribex.Overlap;
using Talribex.ActSystem;
using Talribex.Geometry;
using Talribex.Time;
using Talribex.Effect;
using Talribex.Physic;
using Talribex.Item;

namespace Night
{


public class LightStick : StageObj {
	enum MODE {
		FALL,
		FADE,
		END
	}
	
	MODE mode;
	Clock canWalkClock = new Clock(2);
	Clock fadeClock = new Clock(1);
	
	Point initForce;
	private Hero hero;
	private Point initPos;
	bool bDoExplode = true;
	
	public LightStick() {
		defZ = -4;
		mRecordMode = RecordMode.BLUE;
		targetCollideBit = 1;

		bNoWriteEditor = true;

		bFaceRight = true;
		
		hero = Game.theOne.curStage.getMainObj() as Hero;
		
		aniObj.show(true);
	}
	
	public void init(float canWalkTime, Point _initPos, Point _initForce) {
		initPos = _initPos;
		setPos(initPos);
		// canWalkClock sets how long the camera stays locked on the stick before movement keys can
		// take it back.
		canWalkClock.setMax(canWalkTime);
		canWalkClock.restart();

		loadAniFile("Obj/LightStick");
		
		initForce = _initForce;
		addForceY(10);
		gravityScale = 0.5f;

		Game.theOne.curStage.setCameraTarget(this);
	}
	//---------------------------------------------------------------
	
	public override void preWork(StageInfo info) {
		base.preWork(info);

		canWalkClock.work(info.timeInfo.timePass);
		
		if (canWalkClock.bEnd) {
			KeyMan.CMD[] vCMD = new KeyMan.CMD[]{KeyMan.CMD.MOVE_LEFT, KeyMan.CMD.MOVE_RIGHT};
			for (int i=0; i<vCMD.Length; i++) {
				if (Game.theOne.keyMan.isDown(vCMD[i])) {
					Game.theOne.curStage.setCameraTarget(Game.theOne.curStage.getMainObj());
					break;
				}
			}
		}

		if (mode == MODE.FALL) {
			addExtShift(initForce.x, 0);
			
			// Ending the flight freezes motion, plays the end effect shared from ItemSpell430 and
			// releases the animation; the return skips the rest of this frame.
			if (bOnGroundOrObj || pos.y < initPos.y - 36) {
				gravityScale = 0;
				clearForce();
				
				mode = MODE.FADE;
				fadeClock.restart();

				bDoExplode = false;
				
				ItemSpell430.preloadEndEffectInfo.setPosition(pos);
				EffectMan.AddEffectInternal(ItemSpell430.preloadEndEffectInfo);

				aniObj.release();

				return;
			}
		}
		else if (mode == MODE.FADE) {
			// FADE lasts fadeClock's one second.
			fadeClock.work(info.timeInfo.timePass);
			if (fadeClock.bEnd) {
				bNeedDelete = true;

				Game.theOne.curStage.setCameraTarget(Game.theOne.curStage.getMainObj());
			}
		}
	}
	//---------------------------------------------------------------
	
	public override void afterWork(StageInfo info) {
		base.afterWork(info);
	}
	//---------------------------------------------------------------

	public override void release() {
		// Restores the camera even if the stick is removed before its fade finishes.
		base.release();
		
		Game.theOne.curStage.setCameraTarget(Game.theOne.curStage.getMainObj());
	}
}

} // namespace Night
