/*
 * A small enemy launched on an arc. init applies the vertical force once, and preWork adds the
 * horizontal part every frame while flying. Its AI stays stopped until it first touches ground or
 * an object; then the mode switches to GROUND and the AI runs. Each frame afterWork soft-blocks it
 * against the listed object types.
 */
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.AI;

namespace Night
{
    class Lice_BigAI : AIGraph
    {
        public Lice_BigAI() : base(SID.LICE_BIG)
        {
            setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3);
        }
    }

    public class Lice_Big : StageActObj
    {
        private static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };

        enum MODE
        {
            FLY,
            GROUND
        }

        /// <summary>
        /// Starts as FLY, the enum's first value.
        /// </summary>
        MODE mode;

        Point initForce;

        public Lice_Big()
        {
            defZ = 0.5f;
            filePathName = "Character/Lice_Big";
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
            addAIGraph(new Lice_BigAI());


            queryLifeBar();
        }

        /// <summary>
        /// Facing comes from the sign of the x force: x 3 faces right, while x 0 or less faces
        /// left. Call after construction, since it stops the AI until landing.
        /// </summary>
        public void init(Point initPos, Point _initForce)
        {
            initForce = _initForce;
            setPos(initPos);
            bFaceRight = initForce.x > 0;
            addForceY(initForce.y);

            aiGraph.bStopWork = true;
        }

        public override void preWork(Talribex.SideScroller.StageInfo info)
        {
            base.preWork(info);

            if(mode == MODE.FLY)
            {
                // The horizontal force is added as a shift every flying frame, so horizontal speed
                // stays constant until landing.
                addExtShift(initForce.x, 0);
                if (bOnGroundOrObj)
                {
                    aiGraph.bStopWork = false;
                    mode = MODE.GROUND;
                }
            }
            else if(mode == MODE.GROUND)
            {
            }



            KeyMan key = (KeyMan)info.keyMan;
        }


        public override void afterWork(Talribex.SideScroller.StageInfo info)
        {
            base.afterWork(info);

            doSoftBlockX(vBlockObjID, info);

        }
    }
}
