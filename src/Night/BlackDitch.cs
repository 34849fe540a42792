/*
 * Defines a boss enemy and the AI graph that drives it. The boss builds its AI in its constructor,
 * and the AI starts out stopped. The AI is woken by the first passive overlap, and it is held off
 * by preWork until beginBattle runs. Each afterWork reads the boss's animation notifies: the "吼叫"
 * pair switches a wave area that keeps the hero in a looping hurt act, and "地震" knocks back a
 * grounded hero standing in front of the boss. On death, the boss sets quest variables, restores
 * the stage music and UI, and fully heals the hero.
 */
namespace Night {
	using UnityEngine;
	using Talribex.SideScroller;
	using Talribex.ActSystem;
	using Talribex.Time;
	using System.Diagnostics;
	using Talribex.Geometry;
	using Talribex.Physic;
	using Debug = UnityEngine.Debug;
	using Rect = Talribex.Geometry.Rect;
	using Talribex.Effect;
	using Talribex.Sound;
	using Talribex.AI;
	
	internal class BlackDitchAI : AIGraph {
		AIGroundChase2 aiGroundChase2;
		BlackDitch BlackDitch;
		public BlackDitchAI(BlackDitch gm) : base(SID.GAPING_MOUTH) {
			bRetreatIfBossFight = false;
			this.BlackDitch = gm;
			setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3);

			// When _bReadFile is set, the constructor keeps the works it already has and skips
			// clearing and rebuilding them, so aiGroundChase2 stays null here.
			if(_bReadFile) {
				return;
			}
			clearAI();

			AIGroundPatrol ai = new AIGroundPatrol("地面追擊");
			ai.setWaitTime(3f, 6f);
			addAIWork(ai);
			aiGroundChase2 = new AIGroundChase2(false);
			addAIWork(aiGroundChase2);
			aiGroundChase2.addBoxAction(null, "後退", null, new string[]{"後退"}, 1, 5, 3);
			aiGroundChase2.addBoxAction(null, "吼叫", null, new string[]{"吼叫"}, 1, 3, 3);
			aiGroundChase2.addBoxAction(null, "地板重擊", null, new string[]{"地板重擊"}, 0, 1, 2f);
			aiGroundChase2.addBoxAction(null, "後跳", null, new string[]{"後跳"}, 0, 2, 1f);
			aiGroundChase2.addBoxAction(null, "跳壓", null, new string[]{"跳壓/原地"}, 1, 2, 1);
			aiGroundChase2.addBoxAction(null, "跳壓", null, new string[]{"跳壓/前"}, 1, 2, 1);
			aiGroundChase2.addBoxAction(null, "跳壓", null, new string[]{"跳壓/後"}, 1, 2, 1);
			aiGroundChase2.addBoxAction(null, "重踏爪擊", null, new string[]{"重踏爪擊"}, 1, 2, 1);
			aiGroundChase2.addBoxAction(null, "咬擊", null, new string[]{"咬擊"}, 0.5f, 1, 1.5f);
			aiGroundChase2.addBoxAction(null, "獠牙刺擊", null, new string[]{"獠牙刺擊"}, 0.5f, 1, 1);
			// The rush work below is given the same name this box action refers to, so the two
			// strings must stay in sync.
			aiGroundChase2.addBoxAction(null, "突進_快", "突進_快", null, 0, 1, 2);
            AIRush ai1 = new AIRush("地面追擊", new string[]{"突進_快/預備", "突進_快/移動", "突進_快/頂起"}, 6);
			ai1.name = "突進_快";
			ai1.setStopIfNear(5, 2);
			addAIWork(ai1);
			aiGroundChase2.addBoxAction(null, "突進_慢", "突進_慢", null, 0, 1, 2);
			ai1 = new AIRush("地面追擊", new string[]{"突進_慢/預備", "突進_慢/移動", "突進_慢/頂起"}, 6);
			ai1.name = "突進_慢";
			ai1.setStopIfNear(5, 2);
			addAIWork(ai1);
			addAIWork(new AIHurt("地面追擊"));
			addAIWork(new AIDeath(null));
		}
		/// <summary>
		/// Skips the chase choice and starts the fast rush work directly with the boss's own
		/// aiData.
		/// </summary>
		public void forceRush() {
			start("突進_快", BlackDitch.aiData);
		}
		override public void work(AIData info) {
			base.work(info);
			// Covers the _bReadFile path by looking the work up by name once, then caching it.
			if(aiGroundChase2 == null) {
				aiGroundChase2 = getAIWork("地面追擊") as AIGroundChase2;
			}
			if(aiGroundChase2 != null) {
				// Frenzy tracks HP every frame: a rate of 0.4 turns it on, and healing back to 0.6
				// turns it off.
				aiGroundChase2.bLowLifeFrenzy = BlackDitch.unitAttr.HP.rate < 0.5f;
			}
		}
		public void onDamage(int dmg, bool bHurt) {
		}
	}
	public class BlackDitch : StageActObj {
		public BlackDitch() {
			bBoss = true;
			bBeginBattle = false;
			defZ = 0.5f;
			filePathName = "Character/BlackDitch";
			bNeedHurtThenTurn = false;
			softBlock = PhysicObj.SOFT_BLOCK.SOFT;

			bUseInput = false;
			bNoWriteEditor = false;
			bNoAutoRelease = false;
			mRecordMode = RecordMode.NORMAL;

			selfCollideBit = PhysicObj.COLLIDE_MON;
			targetCollideBit = PhysicObj.COLLIDE_MAP + PhysicObj.COLLIDE_PLAYER;
			attackTargetFlag = StageObj.objType.Hero;
			queryUnitAttr(false);
			queryActiveOverlapGroup();
			queryPassiveOverlap(1 << AE_Overlap.HURT_TYPE);
			addAIGraph(BlackDitchAI = new BlackDitchAI(this));
			hero = Game.theOne.curStage.getMainObj() as Hero;

			// Ending the clock here keeps the facing lock inactive until beginBattle restarts it.
			faceRightBlock.setEnd();
		}
		
		override public void beginBattle() {
			base.beginBattle();
			bBeginBattle = true;
			faceRightBlock.restart();
			bFaceRight = false;
		}
		override public void onEnterStage(Stage stage) {
			base.onEnterStage(stage);
			aiGraph.bStopWork = true;
		}
		
		override public void onPassiveOverlap(AE_Overlap aeop, object activeObj, object passiveObj) {
			base.onPassiveOverlap(aeop, activeObj, passiveObj);
			aiGraph.bEnable = true;
			aiGraph.bStopWork = false;
		}
		override public bool onDeadNow() {
			base.onDeadNow();
			actSys.startAct("死亡");
			enableAI(false);
			Talribex.Script.ScriptVM.questTable.getQuest("裂嘴獸").varTable.setVar("任務","BOSS被打倒");
			Talribex.Script.ScriptVM.questTable.getQuest("BOSS").varTable.setVar("BlackDitch","dead");
			
			hero.disableCameraRange(true);
			MusicMan.StopMusic();
			Game.theOne.gameUI.closeBossWnd();
			Talribex.Script.ScriptVM.shareVT.setVar("作戰中",false);
			Game.theOne.curStage.playMusic();
			Game.theOne.curStage.objDisplayMan.setLeaveStageHide("FT00reD.BOSS");

			hero.unitAttr.full();
			return true;
		}

		override public void preWork(StageInfo info) {
			// Runs before base.preWork each frame, so the AI cannot act until beginBattle sets the
			// flag.
			if(!bBeginBattle) {
				enableAI(false);
			}
			base.preWork(info);
			KeyMan keyMan = (KeyMan)info.keyMan;
		}
		
		static int[]vBlockObjID = new int[] {
			SID.MINION_A,
			SID.HERO,
			SID.HEAVY_KNIGHT,
			SID.CROSSBOW_MAN,
		};
		Hero hero;
		BoxCollider2D waveBox;
		BlackDitchAI BlackDitchAI;
		bool bWaveOn;
		/// <summary>
		/// For two units of elapsed time after beginBattle, afterWork forces the boss to face left.
		/// </summary>
		Clock faceRightBlock = new Clock(2);

		override public void afterWork(StageInfo info) {
			base.afterWork(info);
			faceRightBlock.work(info.timeInfo.timePass);
			if(!faceRightBlock.bEnd) {
				bFaceRight = false;
			}
			// While the boss is dead, the hero's boss-dead clock is restarted every frame and the
			// camera range is kept disabled.
			if(bDeadNow) {
				hero.bossDeadClock.restart();
				hero.disableCameraRange(true);
			}

			// The collider is fetched once from the animation object's "WaveBox" child and then
			// reused.
			if(waveBox == null) {
				waveBox = aniObj.getGO("WaveBox")
				.GetComponentInChildren<BoxCollider2D>();
			}
			Rect waveRect = new Rect(waveBox);
			if(bWaveOn) {
				if(waveRect.isOverlap(hero.rect)) {
					// Checking the current act avoids restarting the loop act on every frame of
					// overlap.
					if(hero.actSys.curAct.name!="風壓/循環") {
						hero.faceTo(this);
						hero.startActHurt(20,0,true,AE_Overlap.HURT.NORMAL_BACK,"風壓/循環", 3);
					}
				}
			}
			else {
				// When the wave ends, a hero still in the loop act is moved to the ending act.
				if(hero.actSys.curAct.name=="風壓/循環") {
					hero.faceTo(this);
					hero.startActHurt(20,0,true,AE_Overlap.HURT.NORMAL_BACK, "風壓/結束",3);
				}
			}
			for(AE_Notify notify = actSys.popNotify(); notify != null; notify = actSys.popNotify()) {
				if(notify.info == "地震") {
					// Airborne heroes are not hit by the ground shake.
					if(!hero.bOnGroundOrObj) {
						continue;
					}
					if(bFaceRight 
					&& hero.pos.x > rect.right
					) {
						// A hero facing the boss gets the front hurt act with +20; a hero facing
						// away gets the back act with -20.
						if(bFaceRight != hero.bFaceRight) {
							hero.startActHurt(20, 0, true, AE_Overlap.HURT.NORMAL_BACK, "受傷/正面", 3);
						}
						else {
							hero.startActHurt(-20, 0, true, AE_Overlap.HURT.NORMAL_BACK, "受傷/背面", 3);
						}
					}
					else if(!bFaceRight 
					&& hero.pos.x < rect.left) {
						if(bFaceRight != hero.bFaceRight) {
							hero.startActHurt(20, 0, true, AE_Overlap.HURT.NORMAL_BACK, "受傷/正面", 3);
						}
						else {
							hero.startActHurt(-20, 0, true, AE_Overlap.HURT.NORMAL_BACK, "受傷/背面", 3);
						}
					}
				}
				else if(notify.info == "吼叫") {
					bWaveOn = true;
				}
				else if(notify.info == "吼叫/結束") {
					bWaveOn = false;
				}
			}
			// Pushes the listed object kinds apart along x.
			doSoftBlockX(vBlockObjID, info);
		}
		override public void release() {
			base.release();
			// Guards the UI call in case the game object is already gone at release time.
			if(Game.theOne != null) {
				Game.theOne.gameUI.closeBossWnd();
			}
		}
	}
}
