/*
 * Runs a two-phase boss that stays idle until its battle begins. Entering the stage halts the AI
 * and force-stops MoveBlockChain. preWork lifts that stop once an act with "1" in its name plays,
 * and beginBattle opens the boss window. onDeadNow turns the first death into a full heal and a
 * switch of FinalBossAI to mode B; the second death starts the real death. Each afterWork pins the
 * position, waits out the death act, triggers weak phases and spawns lasers from animation
 * notifies.
 */
using System;
using Talribex;
using Talribex.SideScroller;
using Talribex.Effect;
using Talribex.ActSystem;
using Talribex.Geometry;
using Talribex.Time;
using Talribex.Physic;

namespace Night
{
    public class FinalBoss : StageActObj
    {
        enum END { NOT_YET, WAIT_DEAD_END}
        END end;

        /// <summary>
        /// HP-rate thresholds, each starting one weak phase in order; curLowHPOffset indexes the
        /// next pending one.
        /// </summary>
        float[] vLowHPRate = new float[]{0.7f, 0.4f, 0.1f};
        int curLowHPOffset = 0;

        FinalBossAI finalBossAI;
        Hero hero;

        static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };
        int[] vItemID = new int[] { 288, 289, 290, 291 };

        public FinalBoss()
        {
            bBoss = true;
            bBeginBattle = false;
            bDisableFarCamera = true;

            defZ = 0.5f;
            filePathName = "Character/FinalBoss";
            softBlock = PhysicObj.SOFT_BLOCK.SOFT;

            bUseInput = false;
            bNoWriteEditor = false;
            bNoAutoRelease = false;

            mRecordMode = StageObj.RecordMode.NORMAL;

            selfCollideBit = 0x02;
            targetCollideBit = 0x04 + 0x01;

            bCheckPlatform = false;
            bCheckExtLG = false;

            attackTargetFlag = 0x01;

            queryUnitAttr(false);
            queryActiveOverlapGroup();
            queryPassiveOverlap(4);

            finalBossAI = new FinalBossAI(this);
            addAIGraph(finalBossAI);

            queryLifeBar();

            hero = Game.theOne.curStage.getMainObj() as Hero;
        }

        public override void beginBattle()
        {
            base.beginBattle();
            bBeginBattle = true;
            GameUI.theOne.openBossWnd(this);
        }

        public override void onEnterStage(Stage stage)
        {
            base.onEnterStage(stage);

            aiGraph.bStopWork = true;
            MoveBlockChain.bForceStop = true;
        }
        public override void preWork (StageInfo info)
        {
            bDisableFarCamera = true;
            bNeedHurtThenTurn = false;
            base.preWork(info);

            if (MoveBlockChain.bForceStop == true &&
                actSys.curAct.name.IndexOf("1") >= 0)
            {
                MoveBlockChain.bForceStop = false;
            }

            // Until beginBattle sets bBeginBattle, the AI is switched off again every frame.
            if (!bBeginBattle)
            {
                enableAI(false);
            }
        }

        bool hasSpecialItem()
        {
            return Talribex.Script.ScriptVM.questTable.getQuest("第三章").varTable.getVarString("真結局") == "4";
        }
        public override bool onDeadNow()
        {
            base.onDeadNow();

            // Phase A never really dies: HP is refilled, the thresholds restart so phase B gets
            // its own weak phases, chasing restarts and the AI transforms. Returning false keeps
            // the boss alive.
            if (finalBossAI.mode == FinalBossAI.MODE.A || finalBossAI.mode == FinalBossAI.MODE.A_WEAK)
            {
                curLowHPOffset = 0;
                unitAttr.HP.full();
                finalBossAI.start("地面追擊", aiData);
                finalBossAI.toModeB();
                return false;
            }
            else if (finalBossAI.mode == FinalBossAI.MODE.B || finalBossAI.mode == FinalBossAI.MODE.B_WEAK)
            {
                // Phase B ends the fight: it clears extra objects, heals the hero, records the
                // outcome in quest and shared variables and marks the death wait.
                actSys.disableAE_Effect_DamagCom();
                actSys.startAct("死亡");
                enableAI(false);
                ExtObjMan.ReleaseAll();
                hero.unitAttr.HP.full();
                Talribex.Script.ScriptVM.questTable.getQuest("BOSS").varTable.setVar("DaisyBoss", "dead");
                hero.disableCameraRange(true);
                Talribex.Sound.MusicMan.StopMusic();
                Game.theOne.gameUI.closeBossWnd();
                Talribex.Script.ScriptVM.shareVT.setVar("作戰中", false);

                end = END.WAIT_DEAD_END;
                Achievement.Set("NEW_ACHIEVEMENT_1_45_NAME");
                Game.theOne.curStage.playMusic();
                return true;
            }

            // During the A2B transform a lethal hit leaves the boss alive.
            return false;
        }

        public override bool onOverlapDamageAI(StageObj activeObj, AE_Overlap attackAeop, object passiveObj, AE_Overlap.HURT hurtType, float hitBoxdmgRate, ref bool bShowBlood)
        {
            bool bRet = base.onOverlapDamageAI(activeObj, attackAeop, passiveObj, hurtType, hitBoxdmgRate, ref bShowBlood);
            // Forwarded after the base handling so a weak boss can play its hurt act.
            finalBossAI.onOverlapDamage();
            return bRet;
        }

        public override void afterWork (StageInfo info)
        {
            base.afterWork(info);
            // Pins y and clamps x to 150..235 each frame, so (240, 9) becomes (235, 11.001).
            Point tmpPos = pos;
            tmpPos.y = 11.001f;

            if (tmpPos.x > 235)
                tmpPos.x = 235;
            if (tmpPos.x < 150)
                tmpPos.x = 150;
            setPos(tmpPos);

            if (end != END.NOT_YET)
            {
                if (end == END.WAIT_DEAD_END)
                {
                    // In the death wait, each frame in which the death act reports finished heals
                    // the hero and requests the boss-death delay script.
                    if (isDeadFinish() == true)
                    {
                        hero.unitAttr.full();
                        Game.theOne.curStage.runDelayScript(Stage.DELAY_SCRIPT.BOSS_DEATH, "FinalBoss死亡");
                    }
                }
            }

            // Weak phases need the quest value checked by hasSpecialItem to be "4" and HP above 0.
            // At offset 0 a rate of 0.65 (below 0.7) starts one and moves the offset to 1, so the
            // next one needs a rate below 0.4.
            if (hasSpecialItem() == true && unitAttr.HP.cur > 0)
            {
                if (curLowHPOffset < vLowHPRate.Length && unitAttr.HP.rate < vLowHPRate[curLowHPOffset])
                {
                    finalBossAI.toWeak();
                    ++curLowHPOffset;
                }
            }

            // Drains all notifies queued this frame; each laser notify fires a tracking BossLaser
            // from the bone HoleN matching its number, with a random value from 9 to 18.
            AE_Notify notify = actSys.popNotify();
            while (notify != null)
            {
                if (notify.info == "FinalBoss_2_autotrack_lacer 1")
                {
                    Point pt = aniObj.getBonePosSpine("Hole1", this.pos, 1.5f);
                    BossLaser bossLaser = new BossLaser(BossLaser.MODE.TRACK, pt, UnityEngine.Random.Range(9f, 18f));
                }
                else if (notify.info == "FinalBoss_2_autotrack_lacer 2")
                {
                    Point pt = aniObj.getBonePosSpine("Hole2", this.pos, 1.5f);
                    BossLaser bossLaser = new BossLaser(BossLaser.MODE.TRACK, pt, UnityEngine.Random.Range(9f, 18f));
                }
                else if (notify.info == "FinalBoss_2_autotrack_lacer 3")
                {
                    Point pt = aniObj.getBonePosSpine("Hole3", this.pos, 1.5f);
                    BossLaser bossLaser = new BossLaser(BossLaser.MODE.TRACK, pt, UnityEngine.Random.Range(9f, 18f));
                }
                else if (notify.info == "FinalBoss_2_autotrack_lacer 4")
                {
                    Point pt = aniObj.getBonePosSpine("Hole4", this.pos, 1.5f);
                    BossLaser bossLaser = new BossLaser(BossLaser.MODE.TRACK, pt, UnityEngine.Random.Range(9f, 18f));
                }
                notify = actSys.popNotify();
            }

            bFaceRight = false;
            doSoftBlockX(vBlockObjID, info);
        }
        public override void release()
        {
            base.release();
            // If the boss is released before the battle began, the chain stays force-stopped;
            // otherwise it may move again.
            MoveBlockChain.bForceStop = !bBeginBattle;
        }
    }
}
