/*
 * Runs a stationary, gravity-free nest that launches big lice. NestAI moves it through two steps:
 * while in "站立/警戒", a range clock starts the "裝填" box act; while in "裝填待機", a second clock starts
 * "噴射" as long as fewer than 10 big lice exist. Each "噴射" notification spawns a Lice_Big at the
 * linked launch point with a velocity chosen by the editor angle zDegree and signed toward the
 * hero. zDegree is edited, saved and loaded, and sets the sprite rotation once.
 */
using Talribex;
using Talribex.SideScroller;
using Talribex.AI;
using UnityEngine;
using Talribex.Geometry;
using Talribex.IO;
using Talribex.Time;
using Talribex.Physic;
using Talribex.ActSystem;
using Editor = Talribex.Editor;

namespace Night
{
    class NestAI : AIGraph
    {
        Nest nest;
        AIGroundChase2 aigc2;
        /// <summary>
        /// Clocks built with ranges of 1 to 4 and 2 to 6, driving the fire and reload steps.
        /// </summary>
        RangeClock shootClock = new RangeClock(1f, 4f);
        RangeClock prepareClock = new RangeClock(2f, 6f);

        public NestAI(Nest _nest)
            : base(SID.NEST)
        {
            this.nest = _nest;
            this.setTargetInfo(vTargetOfMonster, AIGraph.TARGET.FIRST, 3f);
            bStopWork = false;
        }

        public override bool reloadFromTable()
        {
            bool bRet = base.reloadFromTable();
            // Reload must run before work, since work uses aigc2 to start box acts.
            this.aigc2 = this.getAIWork("地面追擊") as AIGroundChase2;
            return bRet;
        }

        public override void work(AIData info)
        {
            base.work(info);

            if(nest.actSys.curAct != null)
            {
                // The fire clock advances only during "裝填待機" and pauses while the lice cap of 10
                // is reached.
                if(nest.actSys.curAct.name == "裝填待機" && info.stage.getObjCount(SID.LICE_BIG) < 10)
                {
                    shootClock.work(info.timeInfo.timePass);
                    if(shootClock.bEnd)
                    {
                        shootClock.restart();
                        aigc2.startBoxAct_IDName("噴射", info);
                    }
                }

                if (nest.actSys.curAct.name == "站立/警戒")
                {
                    // The reload clock advances only during "站立/警戒".
                    prepareClock.work(info.timeInfo.timePass);
                    if (prepareClock.bEnd)
                    {
                        prepareClock.restart();
                        aigc2.startBoxAct_IDName("裝填", info);
                    }
                }
            }
        }

    }

    public class Nest : StageActObj
    {
        public Nest()
        {
            defZ = 0.5f;
            this.gravityScale = 0f;
            this.bNeedHurtThenTurn = false;
            this.filePathName = "Character/Nest";
            this.softBlock = PhysicObj.SOFT_BLOCK.SOFT;
            bUseInput = false;

            bNoWriteEditor = false;
            bNoAutoRelease = false;
            mRecordMode = RecordMode.NORMAL;

            this.selfCollideBit = PhysicMan.BIT_1;
            this.targetCollideBit = PhysicMan.BIT_0 | PhysicMan.BIT_2;
            this.attackTargetFlag = 1;
            
            this.queryUnitAttr(false);
            this.queryActiveOverlapGroup();
            this.queryPassiveOverlap(4);

            addAIGraph(new NestAI(this));

            queryLifeBar();

            hero = Game.theOne.curStage.getMainObj() as Hero;
        }

        GameObject goShootPos;
        /// <summary>
        /// Marker value; rad starts at -NO_RAD (123), meaning the rotation has not yet been
        /// applied.
        /// </summary>
        const float NO_RAD = -123f;

        public override void preWork(StageInfo info)
        {
            base.preWork(info);

        }

        static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT};
        
        Hero hero;
        float zDegree = 90f;
        float rad = -NO_RAD;

        public void shootLice_Big()
        {
            Point pt = aniObj.getLinkPos("噴射位置");
            Lice_Big lb;

            // The louse is created on the next frame and marked to drop neither items nor money.
            lb = Game.theOne.curStage.createObjNextFrame(SID.LICE_BIG, pt, false, bInitFaceRight) as Lice_Big;
            lb.bNoDropItem = true;
            lb.bNoDropMoney = true;
            
            Point vel;
            vel = new Point();
            // Base velocities: 0 and 180 give (10, 10), 90 gives (10, 20), 270 gives (10, -1); x
            // is negated when the hero is left of the nest. Any other angle leaves the velocity at
            // (0, 0).
            if(zDegree == 0)
            {
                vel = new Point(10f, 10f);
                if(hero.pos.x < pos.x)
                {
                    vel.x = -vel.x;
                }
            }
            else if(zDegree == 180)
            {
                vel = new Point(10f, 10f);
                if (hero.pos.x < pos.x)
                {
                    vel.x = -vel.x;
                }
            }
            else if (zDegree == 90)
            {
                vel = new Point(10f, 20f);
                if (hero.pos.x < pos.x)
                {
                    vel.x = -vel.x;
                }
            }
            else if (zDegree == 270)
            {
                vel = new Point(10f, -1f);
                if (hero.pos.x < pos.x)
                {
                    vel.x = -vel.x;
                }
            }

            lb.init(pt, vel);
        }

        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);
            if (this.goShootPos == null)
            {
                this.goShootPos = this.aniObj.getGO("噴射位置");
            }

            // Rotation is set once, as zDegree - 90: 90 gives 0, 180 gives 90, 270 gives 180, 0
            // gives -90. Later changes to zDegree do not rotate the sprite again.
            if (rad == -NO_RAD)
            {
                rad = zDegree - 90f;
                this.aniObj.setExtRotateZ(rad);
            }
            
            AE_Notify n = actSys.popNotify();
            while (n != null)
            {
                if (n.info == "噴射")
                {
                    shootLice_Big();
                }
                n = actSys.popNotify();
            }
            doSoftBlockX(vBlockObjID, info);
        }

        /// <summary>
        /// Writes version byte 0 and then zDegree; read consumes them in the same order.
        /// </summary>
        public override void write(BinWriter io)
        {
            base.write(io);
            byte bytesVersion = 0;
            io.write(bytesVersion);
            io.write(zDegree);
        }

        public override void read(BinReader io)
        {
            base.read(io);
            byte bytesVersion;           
            bytesVersion = io.readByte();
            io.read(out zDegree);
        }
        
        public override void makeGUI()
        {
            base.makeGUI();
            Editor.ED_GUI.BeginHorizontal();
            Editor.ED_GUI.LabelField("角度0,90,180,270", 100f);
            // Any float is accepted, but only 0, 90, 180 and 270 give the lice a nonzero launch
            // velocity.
            this.zDegree = Editor.ED_GUI.FloatField(this.zDegree, 80);
            Editor.ED_GUI.EndHorizontal();
        }
    }
}
