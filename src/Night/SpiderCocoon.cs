/*
 * Defines a stationary cocoon enemy. Its status reset starts an ambush AI chosen from initIdleType
 * and puts it into the standing act. Each frame it soft-blocks against the listed IDs and then
 * restores its original facing.
 */
using Talribex.SideScroller;
using UnityEngine;
using Talribex.Geometry;
using Talribex.Effect;
using Talribex.ActSystem;
using Talribex.AI;
using Talribex.Physic;
using Talribex.IO;
using Talribex.Editor;

namespace Night
{
    class SpiderCocoonAI : AIGraph
    {
        public SpiderCocoonAI()
            : base(SID.SPIDER_COCOON)
        {
            setTargetInfo(AIGraph.vTargetOfMonster, TARGET.FIRST, 3f);

        }
    }; //SpiderCocoonAI end
    public class SpiderCocoon : StageActObj
    {
        /// <summary>
        /// This single static array is shared by all cocoons.
        /// </summary>
        static int[] vBlockObjID = { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };                    // 此Array存的是無法穿透的物體ID  
        public SpiderCocoon()
        {
            defZ = 0.5f;
            filePathName = "Character/SpiderCocoon";

            //----子類別一定要去設的Member
            softBlock = PhysicObj.SOFT_BLOCK.SOFT;
            bUseInput = false;
            bNoWriteEditor = false;                     //會寫進檔案中
            bNoAutoRelease = false;                     //若不寫入檔案中true，否則false
            mRecordMode = RecordMode.NORMAL;     // 檔案中不須記錄此物件的屬性
            //----子類別一定要去設的Member

            //碰撞設定
            selfCollideBit = 2;              //自己被碰撞的類型
            targetCollideBit = 5;            //要碰撞的目標

            attackTargetFlag = 0x01;         // 表示此物件為攻擊"英雄"

            queryUnitAttr(false);                                     // queryUnitAttr     在 StageActObj 
            queryActiveOverlapGroup();                                // queryActOverlap	在 StageActObj
            queryPassiveOverlap(4);                                   //                      在 StageActObj

            addAIGraph(new SpiderCocoonAI());
            queryLifeBar();
        }

        public override void resetStatusPos()
        {
            base.resetStatusPos();

            // Only HIDE_HIGH and HIDE_GROUND start a graph here, with "高處埋伏" and "地面埋伏"
            // respectively. Any other initIdleType starts none in this method.
            if (initIdleType == INIT_IDLE.HIDE_HIGH)
            {
                aiGraph.start("高處埋伏", aiData);
            }
            else if (initIdleType == INIT_IDLE.HIDE_GROUND)
            {
            	aiGraph.start("地面埋伏", aiData);
            } // end if

            // The standing act starts for every idle type, after the AI choice, and updateActAni
            // is called straight after it.
            actSys.startAct("站立");
            updateActAni();
        } // end resetStatusPos

        public override void preWork(StageInfo info)
        {
            base.preWork(info);

        } // end preWork

        //這是程式主程式的部份

        /// <summary>
        ///  resolve position
        /// </summary>
        /// <param name="info"></param>
        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);

            doSoftBlockX(vBlockObjID, info);           // 處理static block不能穿透

            // This overwrites any facing the base update or the AI set this frame, so the cocoon
            // keeps the direction it was placed with.
            bFaceRight = bInitFaceRight;
        }
    }; //SpiderCocoon end

} // end namespace
