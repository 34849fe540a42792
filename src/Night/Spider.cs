/*
 * Defines an ambushing spider whose hide type is chosen in the editor, saved with the level, and
 * turned into a starting AI name. makeGUI edits hideType through a popup. write and read store it
 * as a version byte followed by a type byte. read and reset both copy it into aiGraph.initAIName,
 * and reset does so before the base reset runs.
 */
using System;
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
    class SpiderAI : AIGraph
    {
        public SpiderAI()
            : base(SID.SPIDER)
        {
            setTargetInfo(AIGraph.vTargetOfMonster, TARGET.FIRST, 3f);

        }
    }; //SpiderAI end


    public class Spider : StageActObj
    {
        enum HIDE_TYPE
        {
            GROUND,
            HIGH
        } // end enum

        static int[] vBlockObjID = { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };                    // 此Array存的是無法穿透的物體ID 

        /// <summary>
        /// hideType is GROUND, the enum's zero value, until read or the editor popup changes it.
        /// </summary>
        HIDE_TYPE hideType;

        public Spider()
        {
            defZ = 0.5f;
            filePathName = "Character/Spider";

            //----子類別一定要去設的Member
            softBlock = PhysicObj.SOFT_BLOCK.SOFT;
            bUseInput = false;
            bNoWriteEditor = false;                     //會寫進檔案中
            bNoAutoRelease = false;                     //若不寫入檔案中true，否則false
            mRecordMode = RecordMode.NORMAL;// 檔案中不須記錄此物件的屬性
            //----子類別一定要去設的Member

            //碰撞設定
            selfCollideBit = 2;              //自己被碰撞的類型
            targetCollideBit = 5;            //要碰撞的目標

            attackTargetFlag = 0x01;         // 表示此物件為攻擊"英雄"

            queryUnitAttr(false);               // queryUnitAttr     在 StageActObj 
            queryActiveOverlapGroup();                                // queryActOverlap	在 StageActObj
            queryPassiveOverlap(4);                                   //                      在 StageActObj

            addAIGraph(new SpiderAI());

            queryLifeBar();
        }

        public override void reset()
        {
            // HIGH selects "高處埋伏" and GROUND selects "地面埋伏". The name is set before base.reset(),
            // so the base reset already sees it.
            switch (hideType)
            {
                case HIDE_TYPE.HIGH:
                    aiGraph.initAIName = "高處埋伏";
                    break;
                case HIDE_TYPE.GROUND:
                    aiGraph.initAIName = "地面埋伏";
                    break;
            } // end switch

            base.reset();
        }
        public override void preWork(StageInfo info)
        {
            base.preWork(info);

            Talribex.Input.KeyMan key = info.keyMan;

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
        }

        public override void write(BinWriter io)
        {
            base.write(io);

            // Two bytes follow the base data: version 0, then the hide type. read must consume
            // them in that same order.
            byte ver = 0;
            io.write(ver);

            io.write((byte)hideType);

        } // end write

        public override void read(BinReader io)
        {
            base.read(io);

            byte ver = io.readByte();

            hideType = (HIDE_TYPE)io.readByte();

            // A stored byte outside the two enum values matches no case, and initAIName keeps its
            // previous value.
            switch (hideType)
            {
                case HIDE_TYPE.HIGH:
                    aiGraph.initAIName = "高處埋伏";
                    break;
                case HIDE_TYPE.GROUND:
                    aiGraph.initAIName = "地面埋伏";
                    break;
            } // end switch
        } // end read

        public override void makeGUI()
        {
            base.makeGUI();

            // Popup indices map straight onto the enum. "地面隱藏" must therefore stay first to match
            // GROUND (0), and "空中隱藏" second to match HIGH (1).
            String[] types = { "地面隱藏", "空中隱藏" };


            ED_GUI.BeginHorizontal();
            {
                hideType = (HIDE_TYPE)ED_GUI.Popup((int)hideType, types, 100);
            } ED_GUI.EndHorizontal();
        } // end makeGUI
    }; //Spider end

} // end namespace
