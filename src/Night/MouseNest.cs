/*
 * Runs a stationary mouse spawner that has no physics. Its AI graph targets the monster target
 * list. Each afterWork pins its facing to the initial value and queues a mouse for every "生怪"
 * notification. It also soft-blocks minions, the hero and heavy knights along x.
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
    class MouseNestAI : AIGraph
    {
        public MouseNestAI()
            : base(SID.MOUSE_NEST)
        {
            this.setTargetInfo(vTargetOfMonster, AIGraph.TARGET.FIRST, 3f);
        }
    }

    public class MouseNest : StageActObj
    {
        Hero hero;

        public MouseNest()
        {
            defZ = 0.5f;
            this.filePathName = "Character/MouseNest";
            bNoPhysic = true;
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

            addAIGraph(new MouseNestAI());

            queryLifeBar();

            hero = Game.theOne.curStage.getMainObj() as Hero;
        }

        public override void preWork(StageInfo info)
        {
            base.preWork(info);
            KeyMan key = (KeyMan)info.keyMan;

        }

        /// <summary>
        /// Object types this nest pushes apart from itself along x.
        /// </summary>
        static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };
        
        void bornMice(StageInfo info)
        {
            // Spawning stops only once more than 10 mice exist, so a nest can bring the count to
            // 11.
            if(info.stage.getObjCount(SID.MICE) > 10)
                return;
            // The mouse is created on the next frame at the nest's position and faces right when
            // the hero is to the right of the nest.
            info.stage.createObjNextFrame(SID.MICE, 
                pos, false, (hero.pos.x > pos.x));
        }

        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);
            // Facing is reset every frame, so the nest never turns toward anything.
            this.bFaceRight = this.bInitFaceRight;
            AE_Notify notify = this.actSys.popNotify();
            while(notify != null)
            {
                if(notify.info == "生怪")
                {
                    bornMice(info);
                }
                notify = this.actSys.popNotify();
            }
            doSoftBlockX(vBlockObjID, info);
        }
    }
}
