/*
 * Drives a teleporting caster enemy. actSys.fnChangeAct is pointed at onChangeAct, which reacts to
 * a new act named "傳送/結束" by choosing a ground spot six units behind the hero, or ahead of it if
 * that fails, and moving there. bTpPos makes afterWork apply that spot again at the end of the
 * frame. afterWork also drains action notifies, turning each "傳送攻擊" notify into a VoidPunch beside
 * the hero. It keeps the power effect created by enchant on the body until death or release.
 */
using System;
using Talribex.SideScroller;
using UnityEngine;
using Talribex.Geometry;
using Talribex.Effect;
using Talribex.ActSystem;
using Talribex.AI;
using Talribex.Physic;

namespace Night
{
    class SnakeManAI : AIGraph
    {
        /// <summary>
        /// This field is refilled from the "地面追擊" work on every table reload. Because of the `as`
        /// cast it is null when that work is missing or is not an AIGroundChase2.
        /// </summary>
        AIGroundChase2 aigc;

        public SnakeManAI()
            : base(SID.SNAKE_MAN)
        {
            setTargetInfo(AIGraph.vTargetOfMonster, TARGET.FIRST, 3f);


        } // end SnakeManAI constructor

        public void enchant()
        {
            // enchant passes 1 where reloadFromTable passes 0. Enchanting therefore switches the
            // ground chase setting, and the next table reload puts it back to 0.
            useAIGrounrChase2(1);
        }

        public override bool reloadFromTable()
        {
            bool ret = base.reloadFromTable();

            aigc = getAIWork("地面追擊") as AIGroundChase2;

            useAIGrounrChase2(0);

            return ret;
        } // end reloadFromTable
    } //end SnakeManAI

    public class SnakeMan : StageActObj
    {
        int[] vHeroSID = { SID.HERO };                 // void attack 

        /// <summary>
        /// hero is read once, in the constructor, from the stage's main object. onChangeAct and
        /// beginVoidAttack dereference it, so that main object must be a Hero.
        /// </summary>
        Hero hero;
        bool bTpPos;
        Point teleportPos;
        SnakeManAI snakeManAi;
        /// <summary>
        /// Both EffectInfo templates are static. The first instance that needs one creates it and
        /// every instance then shares it, so a flip written by one SnakeMan is what the next cast
        /// starts from.
        /// </summary>
        public static EffectInfo castPreloadEffectInfo;
        public static EffectInfo powerEffectInfo;
        EffectInfo effectPower;

        public SnakeMan()
        {
            defZ = 0.5f;
            filePathName = "Character/SnakeMan";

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

            snakeManAi = new SnakeManAI();
            addAIGraph(snakeManAi);

            queryLifeBar();

            hero = Game.theOne.curStage.getMainObj() as Hero;
        } // end init

        public override void preWork(StageInfo info)
        {
            base.preWork(info);


        } // end preWork

        //這是程式主程式的部份

        public override void reset()
        {
            base.reset();

            actSys.fnChangeAct = onChangeAct;

        }

        public void enchant()
        {
            snakeManAi.enchant();

            if (powerEffectInfo == null)
            {
                powerEffectInfo = new EffectInfo();
                powerEffectInfo.effectPathName = "Effect/Enemies/CultMage/Att_Up";
                powerEffectInfo.maxEmitTime = 99999;
                powerEffectInfo.maxLeftTime = 0.1f;
                powerEffectInfo.preCreateFreeGameObject();
            } // end if

            if (effectPower == null)
            {
                powerEffectInfo.setPosition(pos);
                effectPower = EffectMan.AddEffectInternal(powerEffectInfo);
            } // end if
        }

        public void onChangeAct(Talribex.ActSystem.Action newAct, Talribex.ActSystem.Action curAct)
        {
            if (curAct == null)
                return;

            if (newAct.name == "傳送/結束")
            {
                // Example: a hero at (10, 0) facing right gives a first candidate of (4, 3). The
                // mirrored candidate, tried only if no platform comes back for the first, is (16,
                // 3).
                teleportPos = hero.pos;

                if (hero.bFaceRight)
                    teleportPos.x -= 6;
                else
                    teleportPos.x += 6;

                teleportPos.y += 3;

                Point p = new Point();
                // When a platform is returned, p holds the point it filled in. Raising that point
                // by 0.001 places the SnakeMan just above it.
                if (Game.theOne.curStage.physicMan.getGroundPlatform(teleportPos, -6, ref p) != null)
                {
                    teleportPos = p;
                    teleportPos.y += 0.001f;
                }
                else
                {
                    teleportPos = hero.pos;

                    if (hero.bFaceRight)
                        teleportPos.x += 6;
                    else
                        teleportPos.x -= 6;

                    teleportPos.y += 3;
                    // If neither side yields a platform the method returns here. The SnakeMan
                    // stays where it is and bTpPos is left unchanged.
                    if (Game.theOne.curStage.physicMan.getGroundPlatform(teleportPos, -6, ref p) != null)
                    {
                        teleportPos = p;
                        teleportPos.y += 0.001f;
                    }
                    else
                        return;
                } // end if

                faceTo(hero);
                setPos(teleportPos);

                bTpPos = true;
            } // end if
        } // end onChangeAct

        public override void onDeadFinish()
        {
            base.onDeadFinish();
        }

        public override void release()
        {
            base.release();

            // This is the same fade-and-null teardown afterWork does on death. Whichever runs
            // first does the work, and the other then finds null and skips it.
            if (effectPower != null)
            {
                effectPower.beginFade(0.5f);
                effectPower = null;
            } // end if
        }

        void beginVoidAttack()
        {
            if (castPreloadEffectInfo == null)
            {
                castPreloadEffectInfo = new EffectInfo();
                castPreloadEffectInfo.effectPathName = "Effect/Enemies/CultMage/Snake_Att";
                castPreloadEffectInfo.maxEmitTime = 99999;
                castPreloadEffectInfo.maxLeftTime = 0.1f;
                castPreloadEffectInfo.preCreateFreeGameObject();
            } // end if

            // Example: with the hero at x 10 and the SnakeMan at x 5, p becomes hero.centerPos.x
            // minus 4.5 and the effect is unflipped. When the hero is level or to the left, the
            // offset is +4.5 and the effect is rotated 180 degrees about Y. The flip is written to
            // the shared template just before VoidPunch receives it.
            Point p = hero.centerPos;

            //偏左
            if (hero.pos.x > pos.x)
            {
                p.x -= 4.5f;
                castPreloadEffectInfo.flip = EffectInfo.FLIP.NULL;
            }
            else     //偏右
            {
                p.x += 4.5f;
                castPreloadEffectInfo.flip = EffectInfo.FLIP.ROTATE_Y_180;
            } // end if

            new VoidPunch(p, vHeroSID, 20, 0, castPreloadEffectInfo, bFaceRight);
        } // end beginVoidAttack
        static int[] vBlockObjID = { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };                    // 此Array存的是無法穿透的物體ID      
        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);

            doSoftBlockX(vBlockObjID, info);           // 處理static block不能穿透

            if (effectPower != null)
            {
                effectPower.setPosition(pos);
            } // end if

            if (unitAttr.bDead)
            {
                if (effectPower != null)
                {
                    effectPower.beginFade(0.5f);
                    effectPower = null;
                } // end if
            } // end if

            // Every queued notify is popped in this frame. Each of the three teleport-attack names
            // starts one VoidPunch, and any other notify is discarded.
            AE_Notify an = actSys.popNotify();

            while (an != null)
            {
                if (an.info == "傳送攻擊/上")
                    beginVoidAttack();
                else if (an.info == "傳送攻擊/前")
                    beginVoidAttack();
                else if (an.info == "傳送攻擊/下")
                    beginVoidAttack();

                an = actSys.popNotify();

            } // end while


            // The teleport spot is applied last, after base.afterWork and doSoftBlockX, so it is
            // this frame's final position.
            if (bTpPos)
            {
                setPos(teleportPos);
                bTpPos = false;
            } // end if


        } // end afterWork
    }; //end SnakeMan
} // end namespace
