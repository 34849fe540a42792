/*
 * Ground enemy whose AI starts in one of two works when it enters the stage: "地面追擊" if bNoInitHide
 * is set, otherwise "地面埋伏". setBornByEgg instead starts the chase on the next afterWork and plays
 * its "生出" box action. A dead maggot is deleted three seconds after death, or as soon as the death
 * finishes when bNoInitHide is set.
 */
using Talribex.ActSystem;
using Talribex.AI;
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.Time;
using UnityEngine;

namespace Night
{


    class MaggotAI : AIGraph
    {
        Maggot maggot;

        public MaggotAI(Maggot mag) : base(SID.MAGGOT)
        {
            maggot = mag;
            setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3);
        }

        public void setBornByEgg()
        {
        }

        /// <summary>
        /// Runs the table-driven graph. The null check after it ends the call with no further work.
        /// </summary>
        public override void work(AIData info)
        {
            base.work(info);

            if (maggot.actSys.curAct == null)
                return;
        }
    }

    public class Maggot : StageActObj
    {
        private static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO , SID.HEAVY_KNIGHT, SID.CROSSBOW_MAN };

        /// <summary>
        /// afterWork calls left before an egg-born start. A value of 1 means the next afterWork.
        /// </summary>
        int bornFromEggConter;
        /// <summary>
        /// Set before the maggot enters the stage to skip the ambush and start chasing.
        /// </summary>
        public bool bNoInitHide;

        Clock deadClock = new Clock(3);

        public Maggot()
        {
            defZ = 0.5f;
            filePathName = "Character/Maggot";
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
            addAIGraph(new MaggotAI(this));
            queryLifeBar();
        }

        public override void onEnterStage(Stage stage)
        {
            base.onEnterStage(stage);

            if(bNoInitHide)
            {
                aiGraph.start("地面追擊" , aiData);
            }
            else
            {
                aiGraph.start("地面埋伏", aiData);
            }
        }

        public void setBornByEgg()
        {
            bornFromEggConter = 1;
        }

        public override void preWork(Talribex.SideScroller.StageInfo info)
        {
            base.preWork(info);

            KeyMan key = (KeyMan)info.keyMan;
        }

        /// <summary>
        /// bSummonDelete is set on every call, dead or not. bNeedDelete is set only when
        /// bNoInitHide is true and the base reports the death finished.
        /// </summary>
        public override bool isDeadFinish()
        {
            bool bDead = base.isDeadFinish();
            if(bNoInitHide)
            {
                if(bDead)
                {
                    bNeedDelete = true;
                }
            }
            bSummonDelete = true;
            return bDead;
        }

        public override void afterWork(Talribex.SideScroller.StageInfo info)
        {
            base.afterWork(info);

            // The countdown runs after base.afterWork. setBornByEgg sets 1, and the next call
            // decrements it to 0 and starts the chase with "生出", replacing the work chosen in
            // onEnterStage.
            if(bornFromEggConter > 0)
            {
                bornFromEggConter--;
                if(bornFromEggConter == 0)
                {
                    aiGraph.start("地面追擊", aiData);
                    AIGroundChase2 chase = (aiGraph.getAIWork("地面追擊") as AIGroundChase2);
                    chase.startBoxAct_IDName("生出", aiData);
                }
            }

            // The 3 second clock only advances while dead, and deletion follows whether or not
            // bNoInitHide is set.
            if(unitAttr.bDead)
            {
                deadClock.work(info.timeInfo.timePass);
                if(deadClock.bEnd)
                {
                    bNeedDelete = true;
                }
            }

            doSoftBlockX(vBlockObjID, info);

        }
    }

}
