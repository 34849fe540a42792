/*
 * Runs an ambush enemy through four modes: idle on a platform line it adds to stage physics, alert
 * while a clock runs down, chase that climbs vertically toward the hero, and attack. preWork
 * handles death, burning and hurt before dispatching on mode, and onDeadNow and release remove the
 * platform. The vertical travel limits are authored and serialized.
 */
using UnityEngine;
using Talribex;
using Talribex.IO;
using Talribex.Geometry;
using Talribex.Effect;
using Talribex.Time;

using Talribex.SideScroller;
using Talribex.Editor;
using Talribex.Physic;
using Talribex.ActSystem;
using Talribex.Overlap;
using Rect = Talribex.Geometry.Rect;

namespace Night
{
	public class TwigMantis : StageActObj
	{
		enum MODE
		{
			IDLE,
			ALERT,
			CHASE,
			ATTACK,
		};
		/// <summary>
		/// 0 to 2, chosen once per instance; selects the idle animation and the ground nodes
		/// numbered 1 to 3.
		/// </summary>
		int idleID;
		/// <summary>
		/// Ended at construction so doPlatform stays idle until the scout trigger restarts it.
		/// </summary>
		Clock delPlatformClock = new Clock(3f);
		LineGroup platformLG;
		RangeClock attackCoolDown = new RangeClock(1, 4);
		BoxCollider2D attackBox;
		/// <summary>
		/// Largest distance above or below defPos that the chase may climb.
		/// </summary>
		float yTopOffset = 10;
		float yBottomOffset = 10;
		MODE mode = MODE.IDLE;
		/// <summary>
		/// Taken from the current stage at construction, so a stage must exist when this object is
		/// built.
		/// </summary>
		Hero hero;
		/// <summary>
		/// Set when burning to death, so onDeadNow skips the normal death animation.
		/// </summary>
		bool bBurnDead = false;
		BoxCollider2D boxScout;

		//--------------------------------------------
		// 這堆物件會被鞋盤穩固
		static int[] vBlockObjID = {
			SID.MINION_A, 
			SID.HERO,
			SID.HEAVY_KNIGHT
						  };
		//--------------------------------------------
		public TwigMantis()
		{
			delPlatformClock.setEnd();
			this.defZ = 0.5f;
			this.filePathName = "Character/TwigMantis";
			this.softBlock = PhysicObj.SOFT_BLOCK.NO;
			this.gravityScale = 0;

			idleID = UnityEngine.Random.Range(0, 3);
			this.bUseInput = false;
			this.bNoWriteEditor = false;
			this.bNoAutoRelease = false;

			this.mRecordMode = RecordMode.NORMAL;

			this.selfCollideBit = COLLIDE_FLAG.MONSTER;
			this.targetCollideBit = ~(COLLIDE_FLAG.MONSTER | COLLIDE_FLAG.REWARD);

			this.attackTargetFlag = Talribex.ActSystem.AE_Overlap.ATK_FLAG.HERO;

			this.queryUnitAttr(false);

			this.queryActiveOverlapGroup();
			this.queryPassiveOverlap(4);
			this.queryLifeBar();

			hero = Game.theOne.curStage.getMainObj() as Hero;
		}
		//--------------------------------------------
		public override void resetStatusPos()
		{
			base.resetStatusPos();
			mode = MODE.IDLE;
			bBurnDead = false;

			// The ambush type picks the AI graph entry; other idle types start none here.
			if (this.initIdleType == INIT_IDLE.HIDE_HIGH)
			{
				this.aiGraph.start("高處埋伏", this.aiData);
			}
			else if (this.initIdleType == INIT_IDLE.HIDE_GROUND)
			{
				this.aiGraph.start("地面埋伏", this.aiData);
			}

			this.updateActAni();
		}
		//--------------------------------------------
		public override void onEnterStage(Stage stage)
		{
			base.onEnterStage(stage);
		}
		//--------------------------------------------
		public void buildPlatform()
		{
			clearPlatform();
			// The animation position is updated first so the ground nodes mark the current place.
			updateAniPos();
			GameObject goA = aniObj.getGO("Ground_A" + (idleID + 1));
			GameObject goB = aniObj.getGO("Ground_B" + (idleID + 1));
			Line line = new Line(goA, goB);
			if (platformLG != null)
			{
				Game.theOne.curStage.physicMan.delExtLine(platformLG);
			}
			platformLG = Game.theOne.curStage.physicMan.addExtLine(Floor.TYPE.PLATFORM, line);

		}
		//--------------------------------------------
		void clearPlatform()
		{
			if (platformLG != null)
			{
                // The game instance is checked because this also runs from release.
                if (Game.theOne != null)
                    Game.theOne.curStage.physicMan.delExtLine(platformLG);
				platformLG = null;
			}
		}
		//--------------------------------------------
		void doPlatform(StageInfo info)
		{
			// The clock runs only after a restart; when it ends the platform is removed and "戰鬥準備"
			// starts, and alert mode then sees no platform and switches to chase.
			if (delPlatformClock.bEnd == false)
			{
				delPlatformClock.work(info.timeInfo.timePass);
				if (delPlatformClock.bEndNow == true)
				{
					clearPlatform();
					actSys.startAct("戰鬥準備");
				}
			}
		}
		//--------------------------------------------
		void preWorkIdle(StageInfo info)
		{
			// First idle frame builds the platform, caches the scout box and starts the idle
			// animation; idleID 1 gives "待機/2".
			if (platformLG == null)
			{
				buildPlatform();
				boxScout = aniObj.getGO("scout").GetComponent<BoxCollider2D>();
				actSys.startAct("待機/" + (idleID + 1));
			}

			Rect rectPlayer = new Rect(boxScout);
			// The hero entering the scout box starts the countdown and switches to alert.
			if (rectPlayer.isOverlap(hero.rect))
			{
				delPlatformClock.restart();
				mode = MODE.ALERT;
			}
		}
		//--------------------------------------------
		void preWorkAlert(StageInfo info)
		{
			doPlatform(info);
			if (platformLG == null)
			{
				mode = MODE.CHASE;
			}
		}
		//--------------------------------------------
		void preWorkChase(StageInfo info)
		{
			float timePass = info.timeInfo.timePass;
			attackCoolDown.work(timePass);
			// Attacking needs an ended cooldown and the hero inside the attack box; otherwise the
			// cooldown stays ended and is checked again next frame.
			if (attackCoolDown.bEnd == true)
			{
				Rect rectAttack = new Rect(attackBox);
				if (rectAttack.isOverlap(hero.rect) && actSys.curAct.name != "攻擊")
				{
					mode = MODE.ATTACK;
					this.actSys.startAct("攻擊");
					attackCoolDown.restart();
					return;
				}
			}

			// dy is the hero top plus 3 minus the mantis centre, with a dead band of 1 each way.
			// With defPos.y 0, centre 12 and yTopOffset 10, yOffset is 12, so it waits even if the
			// hero is higher.
			float dy = hero.topPos.y + 3 - centerPos.y;
			float yOffset = centerPos.y - defPos.y;
			if (dy > 1)
			{
				if (yOffset > yTopOffset)
				{
					this.actSys.keepAct("站立/警戒");
				}
				else
				{
					this.actSys.keepAct("向上爬");
					// Climbing adds a fixed extra shift of 6 while the climb action is kept.
					this.addExtShift(0, 6);
				}
			}
			else if (dy < -1)
			{
				if (-yOffset > yBottomOffset)
				{
					this.actSys.keepAct("站立/警戒");
				}
				else
				{
					this.actSys.keepAct("向下爬");
					this.addExtShift(0, -6);
				}
			}
			else
			{
				this.actSys.keepAct("站立/警戒");
			}
		}
		//--------------------------------------------
		void preWorkAttack(StageInfo info)
		{
			// Back to chase once the attack action has ended.
			if (actSys.curAct.name != "攻擊")
			{
				mode = MODE.CHASE;
			}
		}
		//--------------------------------------------
		public override void onOverlap(OverlapObj activeOO, OverlapObj passiveOO, object passiveObj)
		{
			base.onOverlap(activeOO, passiveOO, passiveObj);
		}
		//--------------------------------------------
		public override void preWork(StageInfo info)
		{
			base.preWork(info);

			if (unitAttr.bDead == true)
			{
				return;
			}

			// 被火燒
			if (buffEffectman.hasBuff(BuffEffectMan.BUFF.BURN) == true)
			{
				// Burning overrides every mode: the burn death plays until it runs past its end,
				// then HP is set to 0 so the normal death handling follows.
				buffEffectman.restartBurn();
				bBurnDead = true;
				actSys.keepAct("死亡/燃燒");
				if (actSys.bActOverRun == true)
				{
					unitAttr.HP.cur = 0;
					preHP = 0;
					bBurnDead = true;
					return;
				}
				return;
			}

			if (attackBox == null)
			{
				attackBox = aniObj.getBox2D("攻擊範圍");
			}

			// No mode logic runs while hurt, so the mode resumes after the hurt action.
			if (actSys.curAct.name == "受傷")
			{
				return;
			}


			if (mode == MODE.IDLE)
			{
				preWorkIdle(info);
			}
			else if (mode == MODE.ALERT)
			{
				preWorkAlert(info);
			}
			else if (mode == MODE.CHASE)
			{
				preWorkChase(info);
			}
			else if (mode == MODE.ATTACK)
			{
				preWorkAttack(info);
			}
		}
		//--------------------------------------------
		public override bool onOverlapDamageAI(StageObj activeObj, AE_Overlap attackAeop, object passiveObj,
												AE_Overlap.HURT hurtType, float hitBoxdmgRate, ref bool bShowBlood)
		{
			bool bResult = base.onOverlapDamageAI(activeObj, attackAeop, passiveObj, hurtType, hitBoxdmgRate, ref bShowBlood);
			// Every damage call starts "受傷", whatever the base result.
			actSys.startAct("受傷");
			return bResult;
		}
		//--------------------------------------------
		public override bool onDeadNow()
		{
			base.onDeadNow();
			if (bBurnDead == false)
			{
				clearPlatform();
				actSys.startAct("死亡");
			}
			return true;
		}
		//--------------------------------------------
		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);
			doSoftBlockX(vBlockObjID, info);
		}
		//--------------------------------------------
		public override void write(BinWriter io)
		{
			base.write(io);

			{
				// Version 0; read takes both offsets without checking the version, so any new
				// field needs a version check on both sides.
				byte ver = 0;
				io.write(ver);
				io.write(this.yTopOffset);
				io.write(this.yBottomOffset);
			}
		}
		//--------------------------------------------
		public override void read(BinReader io)
		{
			base.read(io);

			{
				byte ver = 0;
				io.read(out ver);
				io.read(out this.yTopOffset);
				io.read(out this.yBottomOffset);
			}
		}
		//--------------------------------------------
		public override void makeGUI()
		{
			base.makeGUI();

			this.yTopOffset = ED_GUI.FloatField("移動距離(上)", this.yTopOffset, 220);
			this.yBottomOffset = ED_GUI.FloatField("移動距離(下)", this.yBottomOffset, 220);
		}
		//--------------------------------------------
		public override void release()
		{
			base.release();
			clearPlatform();
		}
		//--------------------------------------------

	}
}
