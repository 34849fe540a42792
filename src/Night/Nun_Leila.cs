/*
 * Sets up the Nun_Leila enemy with soft blocking, a life bar and an AI graph that targets the
 * monster target list. Each afterWork only adds horizontal soft blocking against minions, the hero
 * and heavy knights; all other behaviour comes from the base class and the AI graph.
 */
using Talribex;
using Talribex.SideScroller;
using Talribex.AI;
using UnityEngine;
using Talribex.Geometry;
using Talribex.IO;
using Talribex.Time;
using Talribex.Physic;
using Talribex.ActSystem;

namespace Night
{
    class Nun_LeilaAI : AIGraph
    {
        public Nun_LeilaAI()
            : base(SID.NUN_LEILA)
        {
            this.setTargetInfo(vTargetOfMonster, AIGraph.TARGET.FIRST, 3f);
        }
    }

    public class Nun_Leila : StageActObj
    {
        public Nun_Leila()
        {
            defZ = 0.5f;
            this.filePathName = "Character/Nun_Leila";
            this.softBlock = PhysicObj.SOFT_BLOCK.SOFT;
            bUseInput = false;

            bNoWriteEditor = false;
            bNoAutoRelease = false;
            mRecordMode = RecordMode.NORMAL;

            selfCollideBit = PhysicMan.BIT_1;
            targetCollideBit = PhysicMan.BIT_0 | PhysicMan.BIT_2;
            attackTargetFlag = 1;
           
            queryUnitAttr(false);
            queryActiveOverlapGroup();
            queryPassiveOverlap(4);

            addAIGraph(new Nun_LeilaAI());

            queryLifeBar();
        }

        public override void preWork(StageInfo info)
        {
            base.preWork(info);
            KeyMan key = (KeyMan)info.keyMan;

        }

        /// <summary>
        /// Object types pushed apart from this enemy along x each afterWork.
        /// </summary>
        static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };
        
        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);
            doSoftBlockX(vBlockObjID, info);
        }
    }
}
