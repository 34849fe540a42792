/*
 * Builds a melee dog enemy. Unless its AI was read from a file, the AI graph is assembled in code:
 * ground patrol, a ground chase with three box attacks, hurt, dodge and death works. The dog has a
 * life bar. Each afterWork adds horizontal soft blocking that also includes crossbow men.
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
    class NailDogAI : AIGraph
    {
        public NailDogAI()
            : base(SID.NAIL_DOG)
        {
            this.setTargetInfo(vTargetOfMonster, AIGraph.TARGET.FIRST, 3f);

            // When the graph comes from a file, the file's works are kept and none below are
            // added.
            if(_bReadFile)
            {
                return;
            }

            // Existing works are cleared before the code-built set is added.
            clearAI();

            // Patrol waits between 3 and 6 before moving and names "地面追擊" as the state it hands
            // off to.
            AIGroundPatrol p = new AIGroundPatrol("地面追擊");
            p.setWaitTime(3, 6);
            addAIWork(p);

            AIGroundChase2 aigc = new AIGroundChase2(true);
            addAIWork(aigc);

            // Three box attacks, a forward thrust, an upward thrust and a feint, each using the
            // act of the same name and differing only in their numeric arguments.
            aigc.addBoxAction(null, "攻擊/前刺", null, new string[] { "攻擊/前刺" }, 0f, 0.3f, 1.5f);
            aigc.addBoxAction(null, "攻擊/上刺", null, new string[] { "攻擊/上刺" }, 0f, 0.01f, 4f);
            aigc.addBoxAction(null, "攻擊/假", null, new string[] { "攻擊/假" }, 2f, 4f, 3f);

            addAIWork(new AIHurt("地面追擊"));
            // Dodge work also returns to "地面追擊", with the arguments 0 and 3.
            addAIWork(new AIDodge("地面追擊", 0, 3));

            addAIWork(new AIDeath());
        }
    }

    public class NailDog : StageActObj
    {
        public NailDog()
        {
            defZ = 0.5f;
            this.filePathName = "Character/NailDog";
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

            addAIGraph(new NailDogAI());

            queryLifeBar();
        }

        public override void _beHitAI(
            StageObj activeObj,
            AE_Overlap.HURT hurtType, Point force,
            float hurtTime, int attackDamageGate, bool bHurtFront
        )
        {
            // Only forwards to the base hit handling.
            base._beHitAI(activeObj, hurtType, force, hurtTime, attackDamageGate, bHurtFront);
        }


        public override void preWork(StageInfo info)
        {
            base.preWork(info);
            KeyMan key = (KeyMan)info.keyMan;

        }

        /// <summary>
        /// Unlike the other block lists, this one includes crossbow men.
        /// </summary>
        static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT, SID.CROSSBOW_MAN };
        
        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);
            doSoftBlockX(vBlockObjID, info);
        }
    }
}
