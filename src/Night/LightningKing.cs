/*
 * Boss whose AI is disabled each frame until beginBattle enables it and turns it to face left. On
 * death it plays "死亡", stops the AI and records the BOSS quest variable. On the first recorded
 * death it also grants air dash and an achievement. It then drops items, restores music, camera
 * and UI, refills the hero, and runs the boss death script unless the skill window was opened.
 */
using Talribex.ActSystem;
using Talribex.AI;
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.Script;
using Talribex.SideScroller;
using Talribex.Time;
using UnityEngine;

namespace Night
{
    class LightningKingAI : AIGraph
    {
        public LightningKingAI() : base(SID.LIGHTNING_KING)
        {
            setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3);
            bRetreatIfBossFight = false;
        }
    }

    public class LightningKing : StageActObj
    {
        private static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };
        Hero hero;

        public LightningKing()
        {
            bBoss = true;
            bBeginBattle = false;

            defZ = 0.5f;
            filePathName = "Character/LightningKing";
            softBlock = PhysicObj.SOFT_BLOCK.SOFT;
            bUseInput = false;
            bNoWriteEditor = false;
            bNoAutoRelease = false;
            mRecordMode = RecordMode.NORMAL;

            selfCollideBit = 2;// bit1:Minion也是此群
            targetCollideBit = 5;
            attackTargetFlag = 0x1;
            queryUnitAttr(false);
            queryActiveOverlapGroup();
            queryPassiveOverlap(4);// bit2:主角攻擊判定
            addAIGraph(new LightningKingAI());
            queryLifeBar();

            hero = Game.theOne.curStage.getMainObj() as Hero;
        }

        public override void beginBattle()
        {
            base.beginBattle();
            bBeginBattle = true;
            enableAI(true);

            bFaceRight = false;
        }

        /// <summary>
        /// First death is detected by the quest variable "LightningKing" not yet being "dead",
        /// which is then set. If the hero already has air dash, no skill window opens and the
        /// delayed script still runs.
        /// </summary>
        public override bool onDeadNow()
        {
            base.onDeadNow();
            actSys.startAct("死亡");

            enableAI(false);

            bool bRunDelayScript = true;
            var varTable = ScriptVM.questTable.getQuest("BOSS");
            bool bFirstDead = varTable.varTable.getVarString("LightningKing") != "dead";
            varTable.varTable.setVar("LightningKing", "dead");
            if (bFirstDead)
            {
                if (!hero.signTable.bAirDash)
                {
                    hero.signTable.bAirDash = true;
                    GameUI.theOne.openGainSkillWnd("習得空中衝刺","雷王死亡");
                    bRunDelayScript = false;
                }

                Achievement.Set("NEW_ACHIEVEMENT_1_19_NAME");
            }

            ItemDropTable.theOne.doDrop(SID.LIGHTNING_KING);
            

            hero.disableCameraRange(true);
            Game.theOne.curStage.playMusic();
            Game.theOne.gameUI.closeBossWnd();
            ScriptVM.shareVT.setVar("作戰中", false);

            // The hero's unit attributes are refilled on every death of this boss.
            hero.unitAttr.full();

            if (bRunDelayScript)
                Game.theOne.curStage.runDelayScript(Stage.DELAY_SCRIPT.BOSS_DEATH, "雷王死亡");
            return true;
        }
        public override void preWork(Talribex.SideScroller.StageInfo info)
        {
            // Disabling before base.preWork keeps the AI off for the whole frame until the battle
            // begins.
            if(!bBeginBattle)
            {
                enableAI(false);
            }
            base.preWork(info);
        }

        public override void afterWork(Talribex.SideScroller.StageInfo info)
        {
            base.afterWork(info);

            doSoftBlockX(vBlockObjID, info);
        }

        
    }
}
