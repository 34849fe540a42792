/*
 * A plain ground enemy: it sets its collision groups and soft blocking, and attaches CrutchmanAI
 * and a life bar. After each base update it softly blocks along X against the SIDs in vBlockObjID.
 */
using Talribex.ActSystem;
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.Sound;
using UnityEngine;

namespace Night
{
    public class Crutchman : StageActObj
    {
        public Crutchman()
        {
            defZ = 0.5f;
            filePathName = "Character/Crutchman";
            softBlock =  PhysicObj.SOFT_BLOCK.SOFT;
            bUseInput =false;
            bNoWriteEditor = false;
            bNoAutoRelease = false;
            mRecordMode =  RecordMode.NORMAL;
            selfCollideBit = (int)GROUP_BIT.MIDDLE;
            targetCollideBit = (int)GROUP_BIT.MIDDLE_HEAVY_ENEMY;
            attackTargetFlag = AEInfo.TARGET_FLAG_ENEMY;
            queryUnitAttr();
            queryActiveOverlapGroup();
            queryPassiveOverlap(AEInfo.TARGET_FLAG_PLAYER);
            // All behaviour comes from CrutchmanAI, which only sets its targeting.
            addAIGraph(new CrutchmanAI());
            queryLifeBar();
        }
        public override void preWork(StageInfo info)
        {
            base.preWork(info);
        }
        static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT, };
        public override void afterWork(StageInfo info)
        {
            // Blocking runs after base.afterWork, so it acts on this frame's updated position.
            base.afterWork(info);
            doSoftBlockX(vBlockObjID, info);
        }

    }

}
