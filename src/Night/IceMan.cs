/*
 * Sets up the IceMan monster, loaded from Character/Iceman. Its AI graph only configures target
 * locking. The constructor sets depth, soft blocking, collision bits, unit attributes, overlap
 * groups, AI graph and life bar. Each frame afterWork runs the base logic, then soft-blocks the x
 * position against minion A, hero and heavy knight objects.
 */
using UnityEngine;
using Talribex.ActSystem;
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Physic;
using Talribex.Effect;
using Talribex.Time;
using Talribex.AI;


namespace Night
{
    // Monster  IceMan
    class IceManAI : AIGraph
    {
        /// <summary>
        /// This constructor sets only the target lock and adds no AI works.
        /// </summary>
        public IceManAI()
            : base(SID.ICE_MAN)
        {

            // 锁定目标
            this.setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3f);
        }
    }

    public class IceMan : StageActObj
    {
        // 巨石 座標修正
        private static int[] vBlockObjID = { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };

        //========================================================
        //========================================================
        public IceMan()
            : base()
        {
            this.defZ = 0.5f;
            this.filePathName = "Character/Iceman";
            this.softBlock = PhysicObj.SOFT_BLOCK.SOFT;


            // 沒有輸入控制
            this.bUseInput = false;



            // 可用於編輯
            this.bNoWriteEditor = false;

            // 可自動釋放
            this.bNoAutoRelease = false;

            // 井字星
            this.mRecordMode = RecordMode.NORMAL;

            // 自己屬於Hero攻擊
            this.selfCollideBit = HIT_MAP_BIT.HERO_OBJ_A_BIT;
            // Collides as HERO_OBJ_A_BIT; the target mask ORs HERO_OBJ_B_BIT with BLUE_OBJ_A_BIT.
            this.targetCollideBit = HIT_MAP_BIT.HERO_OBJ_B_BIT | HIT_MAP_BIT.BLUE_OBJ_A_BIT;
            this.attackTargetFlag = STAGE_OBJ_TAG.MONSTER;



            // 單位屬性
            this.queryUnitAttr(false);


            // 主動攻擊群組
            this.queryActiveOverlapGroup();

            // 被動防守群組
            this.queryPassiveOverlap(4);



            // AI
            this.addAIGraph(new IceManAI());

            // 生命條
            this.queryLifeBar();

        }


        //-----------------------------------------------------------
        public override void preWork(StageInfo info)
        {
            base.preWork(info);

            KeyMan keyMan = (KeyMan)info.keyMan;


        }

        //========================================================
        //========================================================
        public override void afterWork(StageInfo info)
        {
            // Soft blocking runs after the base logic, so it corrects the position that logic
            // produced this frame.
            base.afterWork(info);

            // 不會動的座標修正
            this.doSoftBlockX(vBlockObjID, info);


        }

    } // CLASS END
}
