/*
 * Defines a soft-blocking enemy with its own AI graph. The constructor sets depth, asset path,
 * collision bits and attack flag, requests attributes, overlap groups and a life bar, and attaches
 * a SquidCrabAI. afterWork runs the base update, then blocks sideways passage of the listed IDs.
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
    class SquidCrabAI : AIGraph
    {
        public SquidCrabAI()
            : base(SID.SQUID_CRAB)
        {
            // On top of the SID.SQUID_CRAB base, the graph only sets targeting: the monster target
            // list, TARGET.FIRST and 3f.
            setTargetInfo(AIGraph.vTargetOfMonster, TARGET.FIRST, 3f);

        }
    }; //SquidCrabAI end
    public class SquidCrab : StageActObj
    {
        /// <summary>
        /// This is static: one array for all SquidCrabs.
        /// </summary>
        static int[] vBlockObjID = { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };                    // 此Array存的是無法穿透的物體ID  
        public SquidCrab()
        {
            defZ = 0.5f;
            filePathName = "Character/SquidCrab";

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

            addAIGraph(new SquidCrabAI());
            queryLifeBar();
        }

        public override void preWork(StageInfo info)
        {
            base.preWork(info);

            Talribex.Input.KeyMan key = info.keyMan;

        } // end preWork

        //這是程式主程式的部份

        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);

            // This is called after base.afterWork, so it acts on the position from this frame's
            // base update.
            doSoftBlockX(vBlockObjID, info);           // 處理static block不能穿透
        }
    }; //SquidCrab end

} // end namespace
