/*
 * Runs a mud-throwing enemy. Its AI graph attaches a box check to the "地面追擊" chase work, so the
 * "攻擊_投擲" attack is allowed only while fewer than 10 enabled, living mud tentacles are near the
 * enemy. On entering a stage, it starts patrolling with a 50% chance. afterWork turns the "投擲A"
 * and "投擲B" notifications into MudBall projectiles and "攻擊_噴吐" into a MudSeed, each aimed only at
 * the hero.
 */
using System;
using Talribex;
using Talribex.SideScroller;
using Talribex.AI;
using UnityEngine;
using Talribex.Geometry;
using Talribex.IO;
using Talribex.Time;
using Talribex.Physic;
using Talribex.ActSystem;
using Talribex.Effect;
using Rect = Talribex.Geometry.Rect;

namespace Night
{
    class MudWomenAI : AIGraph
    {
        AIGroundChase2 aigc;
        /// <summary>
        /// Counts an object only if it is enabled and its unit attributes are not dead.
        /// </summary>
        public class OBJ_FILTER : Stage.OBJ_FILTER
        {
            public override bool func(StageObj so)
            {
                if (!so.bEnable)
                {
                    return false;
                }
                if (((StageActObj)so).unitAttr.bDead)
                {
                    return false;
                }
                return true;
            }
        }

        OBJ_FILTER objFilter = new OBJ_FILTER();
        MudWomen mudWomen;

        public MudWomenAI(MudWomen _mudWomen)
            : base(SID.MUD_WOMEN)
        {
            mudWomen = _mudWomen;
            this.setTargetInfo(vTargetOfMonster, AIGraph.TARGET.FIRST, 3f);
        }

        public override bool reloadFromTable()
        {
            bool bRet = base.reloadFromTable();
            // The chase work is looked up after the base reload, and the box check is attached to
            // that work.
            this.aigc = this.getAIWork("地面追擊") as AIGroundChase2;
            this.aigc.fnCanCheckBox = fnCheckBoxName;
            return bRet;
        }

        public bool fnCheckBoxName(string boxName)
        {
            if (boxName == "攻擊_投擲")
            {
                int[] vObjID = new int[] { SID.MUD_TENTACLE };
                Rect r = mudWomen.rect;
                // The search area is the enemy's rect widened by 20 on each side and 10 above and
                // below; a 40-wide rect from 100 to 140 becomes 80 to 160.
                r.left -= 20f;
                r.right += 20f;
                r.top += 10f;
                r.bottom -= 10f;
                return Game.theOne.curStage.getObjCountInRect(vObjID, r, objFilter) < 10;
            }
            // Any box name other than "攻擊_投擲" is always allowed.
            return true;
        }
    }

    public class MudWomen : StageActObj
    {
        /// <summary>
        /// Area effect shared by every mud ball that this class throws, built once by the first
        /// constructor.
        /// </summary>
        public static EffectInfo preloadMudAreaInfo;

        public MudWomen() : base()
        {
            if (preloadMudAreaInfo == null)
            {
                preloadMudAreaInfo = new EffectInfo();

                preloadMudAreaInfo.effectPathName = "Obj/Explosive/Mudwoman_MudBall_Area";
                preloadMudAreaInfo.maxEmitTime = 99999f;
                preloadMudAreaInfo.maxLeftTime = 0.1f;
                
                preloadMudAreaInfo.preCreateFreeGameObject();
            }
           
            defZ = 0.5f;
            this.filePathName = "Character/MudWomen";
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

            addAIGraph(new MudWomenAI(this));

            queryLifeBar();
        }

        public override void onEnterStage(Stage stage)
        {
            base.onEnterStage(stage);
            // Random.Range with int bounds returns 0 to 9, so values 0 to 4 (half the cases) add a
            // patrol work with a 3 to 6 wait and start at "地面巡邏".
            if (UnityEngine.Random.Range(0, 10) < 5)
            {
                AIGroundPatrol gPatrol = new AIGroundPatrol("地面追擊");
                gPatrol.setWaitTime(3f, 6f);
                this.aiGraph.addAIWork(gPatrol);
                this.aiGraph.start("地面巡邏", this.aiData);
            }
        }

        public override void preWork(StageInfo info)
        {
            base.preWork(info);
            KeyMan key = (KeyMan)info.keyMan;

        }

        static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };
    

        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);
            
            AE_Notify notify = this.actSys.popNotify();
            while(notify != null)
            {
                if (notify.info == "投擲A")
                {
                    MudBall b = info.stage.createObj(SID.MUD_BALL) as MudBall;
                    Point pt = this.pos;
                    Point ptVel=new Point();
                    if(bFaceRight)
                    {
                        // "投擲A" starts just in front of the body but its velocity points away from
                        // the facing, for example (-16, 12) when facing right.
                        pt.shift(0.1f, 3f);
                        ptVel.shift(-16, 12f);
                    }
                    else
                    {
                        pt.shift(-0.1f, 3f);
                        ptVel.shift(16, 12f);
                    }
                    b.init(pt, ptVel, new int[] { SID.HERO }, preloadMudAreaInfo);
                }
                else if (notify.info == "投擲B")
                {
                    MudBall b = info.stage.createObj(SID.MUD_BALL) as MudBall;
                    Point pt = this.pos;
                    Point ptVel = new Point();
                    if (bFaceRight)
                    {
                        // "投擲B" starts 4 units ahead, 3 up, and flies forward at (±16, 12).
                        pt.shift(4f, 3f);
                        ptVel.shift(16, 12f);
                    }
                    else
                    {
                        pt.shift(-4f, 3f);
                        ptVel.shift(-16, 12f);
                    }
                    b.init(pt, ptVel, new int[] { SID.HERO }, preloadMudAreaInfo);
                }
                else if (notify.info == "攻擊_噴吐")
                {
                    MudSeed ms = info.stage.createObj(SID.MUD_SEED) as MudSeed;                    
                    Point pt = this.pos;
                    Point ptVel = new Point();
                    if (bFaceRight)
                    {
                        // The spit seed starts 3 units ahead and 1.5 up with velocity (±12, 12),
                        // and the thrower is passed as its owner.
                        pt.shift(3f, 1.5f);
                        ptVel.shift(12, 12f);
                    }
                    else
                    {
                        pt.shift(-3f, 1.5f);
                        ptVel.shift(-12, 12f);                       
                    }
                    ms.init(this, pt, ptVel, new int[] { SID.HERO });
                }
                notify = this.actSys.popNotify();
            }
            doSoftBlockX(vBlockObjID, info);
        }
    }
}
