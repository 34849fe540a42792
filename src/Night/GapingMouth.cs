/*
 * A boss character that stays idle until battle begins, then reacts to its own animation
 * notifications. The constructor sets its flags, attaches a GapingMouthAI graph and caches the
 * stage's main object as the hero. Entering the stage pauses the AI, and a passive overlap resumes
 * it, but preWork turns the AI off again each frame until beginBattle sets bBeginBattle. Each
 * afterWork holds the boss facing left while faceRightBlock runs, pushes the hero with a wind wave
 * while bWaveOn is set, and applies quake hurts from notifications. Death stops the music, closes
 * the boss window, adds a pick item and refills the hero's attributes.
 */
using Night;
using Talribex.Geometry;
using Talribex.Sound;
using Talribex.Time;
using Talribex.ActSystem;
using UnityEngine;
using Talribex.Script;
using Talribex.SideScroller;
using Talribex.Physic;

namespace Night
{
    public class GapingMouth : StageActObj
    {
		public GapingMouth()
		{
			bBoss = true;
			bBeginBattle = false;
			defZ = 0.5f;
            filePathName = "Character/GapingMouth";
            bNeedHurtThenTurn = false;
			softBlock = PhysicObj.SOFT_BLOCK.SOFT;
			bUseInput = false;
			bNoWriteEditor = false;
			bNoAutoRelease = false;
			mRecordMode = RecordMode.NORMAL;
			selfCollideBit = 2;
			targetCollideBit = 5;
			attackTargetFlag = 1;
            queryUnitAttr(false);
            queryActiveOverlapGroup();
            queryPassiveOverlap(4);
            gapingMouthAI = new GapingMouthAI(this);
            addAIGraph(gapingMouthAI);
            // The cast assumes the stage's main object is a Hero, and this reference is reused
            // every frame.
            hero = (Hero)Night.Game.theOne.curStage.getMainObj();
            // Ending the clock here keeps the facing lock off until beginBattle restarts it.
            faceRightBlock.setEnd();
        }
        public override void beginBattle()
        {
            base.beginBattle();
            bBeginBattle = true;
            // While this clock runs, afterWork resets bFaceRight to false each frame.
            faceRightBlock.restart();
            bFaceRight = false;
        }
        public override void onEnterStage(Talribex.SideScroller.Stage stage)
        {
            base.onEnterStage(stage);
			// The AI stays paused here until onPassiveOverlap clears bStopWork.
			aiGraph.bStopWork = true;
        }
        public override void onPassiveOverlap(AE_Overlap aeop, object activeObj, object passiveObj)
        {
            base.onPassiveOverlap(aeop, activeObj, passiveObj);
            aiGraph.bEnable = true;
            aiGraph.bStopWork = false;
        }
        public override bool onDeadNow()
        {
            base.onDeadNow();
            actSys.startAct("死亡");
            enableAI(false);
            hero.disableCameraRange(true);
            MusicMan.StopMusic();
            Game.theOne.gameUI.closeBossWnd();
            ScriptVM.shareVT.setVar("作戰中", false);
            GameUI.theOne.pickItemListWnd.addPickItem(hero, 262, 1);
            Game.theOne.curStage.playMusic();
            hero.unitAttr.full();
            Game.theOne.curStage.runDelayScript(Talribex.SideScroller.Stage.DELAY_SCRIPT.BOSS_DEATH, "裂嘴獸死亡");
            return true;
        }
        public override void preWork(StageInfo info)
        {
            // enableAI(false) is applied every frame before battle, so anything that re-enables
            // the AI is undone until bBeginBattle becomes true.
            if (!bBeginBattle)
            {
                enableAI(false);
            }
            base.preWork(info);
        }
        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);
            faceRightBlock.work(info.timeInfo.timePass);
            if (!faceRightBlock.bEnd)
            {
                bFaceRight = false;
            }
            if (bDeadNow)
            {
                hero.bossDeadClock.restart();
                hero.disableCameraRange(true);
            }
            if (waveBox == null)
            {
                // The collider is looked up only once and then reused on later frames.
                waveBox = aniObj.getGO("WaveBox").GetComponentInChildren<BoxCollider2D>();
            }
            Talribex.Geometry.Rect gntBoxRect = new Talribex.Geometry.Rect(waveBox);
            if (bWaveOn)
            {
                // The act-name check starts the loop hurt only on entry, not again every frame the
                // hero stays inside the box.
                if (gntBoxRect.isOverlap(hero.rect) && hero.actSys.curAct.name != "風壓/循環")
                {
                    hero.faceTo(this);
                    hero.startActHurt(20, 0, true, AE_Overlap.HURT.NORMAL_BACK, "風壓/循環", 3);
                }
            }
            else
            {
                // Once the wave is off, a hero still in the loop act is moved to the ending act.
                if (hero.actSys.curAct.name == "風壓/循環")
                {
                    hero.faceTo(this);
                    hero.startActHurt(20, 0, true, AE_Overlap.HURT.NORMAL_BACK, "風壓/結束", 3);
                }
            }
            // Every notification queued by the action system this frame is drained before
            // continuing.
            var note = actSys.popNotify();
            while (note != null)
            {
                if (note.info == "地震")
                {
                    if (hero.bOnGroundOrObj)
                    {
                        // The quake hurts only a grounded hero past the edge the boss faces. For
                        // example, if the boss faces right, the hero must have pos.x greater than
                        // rect.right.
                        if (bFaceRight && hero.pos.x > rect.right)
                        {
                            // If the hero faces the other way from the boss, toward it, it gets
                            // the front hurt with +20. If both face the same way, it gets the back
                            // hurt with -20.
                            if (bFaceRight != hero.bFaceRight)
                                hero.startActHurt(20, 0, true, AE_Overlap.HURT.NORMAL_BACK, "受傷/正面", 3);
                            else
                                hero.startActHurt(-20, 0, true, AE_Overlap.HURT.NORMAL_BACK, "受傷/背面", 3);
                        }
                        else if (!bFaceRight && hero.pos.x < rect.left)
                        {
                            if (bFaceRight != hero.bFaceRight)
                                hero.startActHurt(20, 0, true, AE_Overlap.HURT.NORMAL_BACK, "受傷/正面", 3);
                            else
                                hero.startActHurt(-20, 0, true, AE_Overlap.HURT.NORMAL_BACK, "受傷/背面", 3);
                        }
                    }
                }
                else if (note.info == "吼叫")
                {
                    bWaveOn = true;
                }
                else if (note.info == "吼叫/結束")
                {
                    bWaveOn = false;
                }
                note = actSys.popNotify();
            }
            doSoftBlockX(vBlockObjID, info);
        }
        public override void release()
        {
            base.release();
            // Game.theOne is checked because release can run when no game instance exists.
            if (Game.theOne!=null)
            {
                Game.theOne.gameUI.closeBossWnd();
            }
        }
        private Clock faceRightBlock = new Clock(2f);
        private Hero hero;
        private BoxCollider2D waveBox;
        private GapingMouthAI gapingMouthAI;
        private bool bWaveOn;
        /// <summary>
        /// These IDs are passed to doSoftBlockX each frame and are shared by every instance.
        /// </summary>
        private static int[] vBlockObjID = new int[]{SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT, SID.CROSSBOW_MAN};
    }
}
