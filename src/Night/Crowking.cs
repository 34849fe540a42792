/*
 * The Crowking boss: a gravity-free actor with no collision groups, whose AI stays disabled until
 * beginBattle. afterWork pops notifications from its act system to trigger attacks. These switch a
 * three-arc feather stream on and off, place and then detonate eight light points, and push the
 * hero with a wind hurt act. Feather shots are timed each frame by three RangeClocks, one per arc.
 * onDeadNow ends the fight: it sets the quest variable, closes the boss window, refills the hero
 * and queues the death script.
 */
using Talribex.ActSystem;
using Talribex.AI;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.Script;
using Talribex.SideScroller;
using Talribex.Sound;
using Talribex.Time;
using UnityEngine;

namespace Night
{
    public class Crowking : StageActObj
    {
        private Hero hero;
        const int MAX_EXPLODE_COUNT = 8;
        const float DEC_DEGREE = 20;
        /// <summary>
        /// The degrees left after the A1 start and the DEC_DEGREE gap, split into three arcs: (360
        /// - 20 - 200) / 3 = 46.67. A const may use degreeA1 even though it is declared below.
        /// </summary>
        const float DEGREE_AVERAGE = (360 - DEC_DEGREE - degreeA1) / 3;
        /// <summary>
        /// Filled by beginPointExplodeA and reused by beginPointExplodeB, so both effects play at
        /// the same eight points.
        /// </summary>
        Talribex.Geometry.Point[] vPointExplodePos = new Talribex.Geometry.Point[MAX_EXPLODE_COUNT];
        bool bShootFeather;
        const float degreeA1 = 200;

        const float degreeA2 = degreeA1 + DEGREE_AVERAGE;
        const float degreeB1 = degreeA2;
        const float degreeB2 = degreeA1 + DEGREE_AVERAGE * 2;
        const float degreeC1 = degreeB2;
        /// <summary>
        /// The arcs run 200–246.67, 246.67–293.33 and 293.33–340, ending 20 degrees short of 360.
        /// </summary>
        const float degreeC2 = degreeA1 + DEGREE_AVERAGE * 3;
        RangeClock featherClockA = new RangeClock(0.1f, 0.2f);
        RangeClock featherClockB = new RangeClock(0.1f, 0.2f);
        /// <summary>
        /// Clock C has a slightly higher minimum, so the third arc tends to fire a little less
        /// often.
        /// </summary>
        RangeClock featherClockC = new RangeClock(0.12f, 0.2f);
        public Crowking()
        {
            bBoss = true;
            bBeginBattle = false;
            bDisableFarCamera = true;
            defZ = 0.5f;
            filePathName = "Character/Crowking";
            softBlock = PhysicObj.SOFT_BLOCK.SOFT;
            bUseInput = false;
            bNoWriteEditor = false;
            bNoAutoRelease = false;
            mRecordMode = RecordMode.NORMAL;
            gravityScale = 0;
            selfCollideBit = (int)GROUP_BIT.NONE;
            targetCollideBit = (int)GROUP_BIT.NONE;
            attackTargetFlag = AEInfo.TARGET_FLAG_ENEMY;
            queryUnitAttr();
            queryActiveOverlapGroup();
            queryPassiveOverlap(AEInfo.TARGET_FLAG_PLAYER);
            // The hero is taken from the current stage's main object at construction, so the stage
            // must already have one. Both the AI and the wind attack use this reference.
            hero = Game.theOne.curStage.getMainObj() as Hero;
            addAIGraph(new CrowkingAI(this, hero));
        }
        public override void beginBattle()
        {
            base.beginBattle();
            Game.theOne.gameUI.openBossWnd(this);
            bBeginBattle = true;
            bDisableFarCamera = true;
        }
        /// <summary>
        /// Returns true after the teardown steps: disable AI, set the "BOSS" quest's "CrowKing"
        /// variable to "dead", stop the boss music and then restart the stage music, refill the
        /// hero's unit attributes and queue the death script.
        /// </summary>
        public override bool onDeadNow()
        {
            base.onDeadNow();
            bBeginBattle = false;
            actSys.startAct("死亡");
            enableAI(false);
            ScriptVM.questTable.getQuest("BOSS").varTable.setVar("CrowKing", "dead");
            hero.disableCameraRange(true);
            MusicMan.StopMusic();
            Game.theOne.gameUI.closeBossWnd();
            ScriptVM.shareVT.setVar("作戰中", false);
            Game.theOne.curStage.objDisplayMan.setLeaveStageHide("UCH01.CrowKing");
            hero.unitAttr.full();
            Game.theOne.curStage.runDelayScript(Stage.DELAY_SCRIPT.BOSS_DEATH, "烏鴉王死亡");
            Game.theOne.curStage.playMusic();
            return true;
        }
        
        
        public override void preWork(StageInfo info)
        {
            // Until beginBattle sets bBeginBattle, AI is switched off every frame before the base
            // update, so the boss stays idle.
            if (!bBeginBattle)
            {
                enableAI(false);
            }

            base.preWork(info);
        }
        private void beginPointExplodeA()
        {
            for(int i=0;i < MAX_EXPLODE_COUNT;i++)
            {
                // Random.Range with int arguments gives whole-number offsets from -20 to 19 around
                // the boss.
                vPointExplodePos[i].x = pos.x+UnityEngine.Random.Range(-20, 20);
                vPointExplodePos[i].y = pos.y + UnityEngine.Random.Range(-20, 20);
                EffectMan.AddEffectInternal("Character/Crowking/Material/skill/Crowking_skillE", 3f, 5f, vPointExplodePos[i], -2, EffectInfo.FLIP.NULL);
            }
        }
        private void beginPointExplodeB()
        {
            for(int i=0;i < MAX_EXPLODE_COUNT;i++)
                EffectMan.AddEffectInternal("Character/Crowking/Material/skill/Crowking_skillE_2", 3f, 5f, vPointExplodePos[i], -2, EffectInfo.FLIP.NULL);
        }
        /// <summary>
        /// Restarting all three clocks makes each arc wait a fresh random interval before its first
        /// shot.
        /// </summary>
        private void beginFeather()
        {
            bShootFeather = true;
            featherClockA.restart();
            featherClockB.restart();
            featherClockC.restart();
        }
        
        private void endFeather()
        {
            bShootFeather = false;
        }
        /// <summary>
        /// When the clock ends, it restarts and spawns one Feather 1.5 units right of the boss
        /// centre, aimed at a random angle between degreeMin and degreeMax.
        /// </summary>
        private void workShootFeather(StageInfo info,RangeClock clock,float degreeMin,float degreeMax)
        {
            clock.work(info.timeInfo.timePass);
            if (clock.bEnd)
            {
                clock.restart();
                Point pos = centerPos;
                pos.x += 1.5f;
                float degree = UnityEngine.Random.Range(degreeMin,degreeMax);
                float speed = UnityEngine.Random.Range(2, 3);

                new Feather(pos, degree, speed);
            }
        }
        /// <summary>
        /// Runs every frame but does nothing between a "羽毛噴射開始" notification and the next "羽毛噴射結束"
        /// only in the sense that it shoots then; outside that span it returns at once.
        /// </summary>
        private void workShootFeather(StageInfo info)
        {
            if (!bShootFeather)
            {
                return;
            }
            workShootFeather(info,featherClockA,degreeA1,degreeA2);
            workShootFeather(info, featherClockB, degreeB1, degreeB2);
            workShootFeather(info, featherClockC, degreeC1, degreeC2);
        }
        static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT, };
        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);
            if (actSys == null)
                return;
            if (actSys.curAct == null)
                return;
            workShootFeather(info);

            // Notifications are drained in a loop, so all those raised in one frame take effect.
            AE_Notify notify = actSys.popNotify();
            while (notify != null)
            {
                if (notify.info == "羽毛噴射開始")
                {
                    beginFeather();
                }
                if (notify.info == "羽毛噴射結束")
                {
                    endFeather();
                }

                else if (notify.info == "側面/光點爆炸A")
                {
                    beginPointExplodeA();
                }
                else if (notify.info == "側面/光點爆炸B")
                {
                    beginPointExplodeB();
                }
                else if (notify.info == "大風吹開始")
                {
                    // The hero is turned toward the boss before the wind hurt act: "風壓/循環" when
                    // the wind starts and "風壓/結束" when it ends.
                    hero.faceTo(this);
                    hero.startActHurt(08, 00, true, AE_Overlap.HURT.NORMAL_BACK, "風壓/循環", 3);
                }
                else if (notify.info == "大風吹結束")
                {
                    hero.faceTo(this);
                    hero.startActHurt(08, 00, true, AE_Overlap.HURT.NORMAL_BACK, "風壓/結束", 3);
                }
                notify = actSys.popNotify();
            }
            doSoftBlockX(vBlockObjID, info);
        }
        public override void release()
        {
            base.release();
        }
    }
}
