/*
 * Defines a plain monster that loads its character file, joins the overlap and life-bar systems
 * and is driven by FreshwaterFishmanAI. After each base update it is softly pushed apart on x from
 * objects with the listed IDs.
 */
using Talribex;
using Talribex.SideScroller;
using Talribex.Geometry;
using Talribex.ActSystem;
using Talribex.Physic;

namespace Night
{
    public class FreshwaterFishman : StageActObj
    {
        /// <summary>
        /// IDs passed to doSoftBlockX every frame, shared by all instances.
        /// </summary>
        static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };

        public FreshwaterFishman()
        {
            defZ = 0.5f;
            filePathName = "Character/FreshwaterFishman";
            softBlock = PhysicObj.SOFT_BLOCK.SOFT;

            bUseInput = false;
            bNoWriteEditor = false;
            bNoAutoRelease = false;

            mRecordMode = RecordMode.NORMAL;

            selfCollideBit = 0x02;
            targetCollideBit = 0x04 + 0x01;
            attackTargetFlag = 0x01;

            queryUnitAttr(false);
            queryActiveOverlapGroup();
            queryPassiveOverlap(4);

            addAIGraph(new FreshwaterFishmanAI());

            queryLifeBar();
        }

        public override void preWork(StageInfo info)
        {
            base.preWork(info);
            KeyMan km = (KeyMan)info.keyMan;
        }

        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);
            doSoftBlockX(vBlockObjID, info);
        }
    }
}
