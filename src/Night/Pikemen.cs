/*
 * Builds a pikeman enemy. Unless its AI was read from a file, the AI graph is assembled in code
 * from patrol, hurt, parry, chase, follow-up attack, fall-back and death works. Each afterWork
 * soft-blocks only minions and the hero along x.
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
    class PikemenAI : AIGraph
    {
        public PikemenAI() : base(SID.PIKEMEN)
        {
            this.setTargetInfo(vTargetOfMonster, AIGraph.TARGET.FIRST, 3f);

            // When the graph comes from a file, the file's works are kept and none below are
            // added.
            if(_bReadFile)
            {
                return;
            }

            clearAI();

            addAIWork(new AIGroundPatrol("地面追擊"));
            addAIWork(new AIHurt("地面追擊"));
            addAIWork(new AIParry("地面追擊"));
            // The chase opens with "攻擊/第一段" and falls back to "地面巡邏".
            addAIWork(new AIGroundChase("攻擊/第一段", "地面巡邏"));
            // The attack work follows up with "攻擊/第二段", with "受傷" and "地面追擊" as its other named
            // states.
            addAIWork(new AIAttack(true, "受傷", "地面追擊", new string[] { "攻擊/第二段" }));

            addAIWork(new AIFallBack("地面追擊"));
            addAIWork(new AIDeath());
        }        
    }

    public class Pikemen : StageActObj
    {
        public Pikemen()
        {
            defZ = 0.5f;
            this.filePathName = "Character/Pikemen";
            this.softBlock = PhysicObj.SOFT_BLOCK.SOFT;
            bUseInput = false;

            bNoWriteEditor = false;
            bNoAutoRelease = false;
            mRecordMode = RecordMode.NORMAL;

            selfCollideBit = PhysicMan.BIT_1;
            targetCollideBit = PhysicMan.BIT_0 | PhysicMan.BIT_2;
            attackTargetFlag = 1;
            
            this.queryUnitAttr(false);
            this.queryActiveOverlapGroup();
            this.queryPassiveOverlap(4);

            addAIGraph(new PikemenAI());
        }

        public override void preWork(StageInfo info)
        {
            base.preWork(info);

            KeyMan key = (KeyMan)info.keyMan;
        }

        /// <summary>
        /// Shorter block list than the other enemies: only minions and the hero.
        /// </summary>
        static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO };

        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);
            doSoftBlockX(vBlockObjID, info);
        }
    }
}
