/*
 * Sets up a mud tentacle enemy with soft blocking, a life bar and a MudTentacle AI graph that
 * targets the monster target list. Each afterWork only adds horizontal soft blocking against
 * minions, the hero and heavy knights; its behaviour otherwise comes from the base class and the
 * AI graph.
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
    class MudTentacleAI : AIGraph
    {
        public MudTentacleAI()
            : base(SID.MUD_TENTACLE)
        {
            this.setTargetInfo(vTargetOfMonster, AIGraph.TARGET.FIRST, 3f);
        }
    }

    public class MudTentacle : StageActObj
    {
        public MudTentacle()
        {
            defZ = 0.5f;
            this.filePathName = "Character/MudTentacle";
            this.softBlock = PhysicObj.SOFT_BLOCK.SOFT;
            bUseInput = false;

            bNoWriteEditor = false;
            bNoAutoRelease = false;
            mRecordMode = RecordMode.NORMAL;

            this.selfCollideBit = PhysicMan.BIT_1;
            this.targetCollideBit = PhysicMan.BIT_0 | PhysicMan.BIT_2;
            this.attackTargetFlag = 1;
            
            this.queryUnitAttr(false);
            this.queryActiveOverlapGroup();
            this.queryPassiveOverlap(4);

            addAIGraph(new MudTentacleAI());

            queryLifeBar();
        }

        public override void preWork(StageInfo info)
        {
            base.preWork(info);
            KeyMan key = (KeyMan)info.keyMan;

        }

        /// <summary>
        /// Object types pushed apart from the tentacle along x each afterWork.
        /// </summary>
        static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };
        
        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);
            doSoftBlockX(vBlockObjID, info);
        }
    }
}
