/*
 * Standard monster setup with its own AI graph and soft blocking against minions, the hero and
 * heavy knights, plus a facing that afterWork pins to the initial one every frame.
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
    class LightSpikeAI : AIGraph
    {
        public LightSpikeAI() : base(SID.LIGHT_SPIKE)
        {
            setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3);
        }
    }

    public class LightSpike : StageActObj
    {
        private static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };

        public LightSpike()
        {
            defZ = 0.5f;
            filePathName = "Character/LightSpike";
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
            addAIGraph(new LightSpikeAI());
            queryLifeBar();
        }

        

        public override void preWork(Talribex.SideScroller.StageInfo info)
        {
            base.preWork(info);
        }


        public override void afterWork(Talribex.SideScroller.StageInfo info)
        {
            base.afterWork(info);

            doSoftBlockX(vBlockObjID, info);

            // Restores the initial facing after base.afterWork each frame, so a turn by the AI or
            // a hit never carries into the next frame.
            bFaceRight = bInitFaceRight;


        }
    }
}
