/*
 * Defines an enemy actor that takes no player input. Its constructor sets depth, resource path,
 * soft physics blocking, collision bits, overlap queries, the AI graph and the life bar. Each
 * frame, afterWork first runs the base update and then applies soft X blocking against a fixed set
 * of object IDs.
 */
using Talribex.SideScroller;
using Talribex.ActSystem;
using Talribex.Geometry;
using Talribex.Time;
using Talribex.Physic;
using Talribex.AI;

namespace Night
{
    public class BlueZombie : StageActObj
    {
        public BlueZombie()
        {
            defZ = 0.5f;
            filePathName = "Character/BlueZombie";

            softBlock = PhysicObj.SOFT_BLOCK.SOFT;
            bUseInput = false;
            bNoWriteEditor = false;
            bNoAutoRelease = false;
            mRecordMode = RecordMode.NORMAL;

            selfCollideBit = 2;
            targetCollideBit = 5;
            attackTargetFlag = 1;

            queryUnitAttr(false);

            queryActiveOverlapGroup();

            queryPassiveOverlap(4);

            addAIGraph(new BlueZombieAI());

            queryLifeBar();
        }

        public override void preWork(StageInfo info)
        {
            base.preWork(info);

            var IM = info.keyMan;
        }

        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);
            doSoftBlockX(vBlockObjID, info);
        }

        /// <summary>
        /// This array is shared by every instance, and afterWork passes it to doSoftBlockX each
        /// frame.
        /// </summary>
        static int[] vBlockObjID = { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };
    }
}
