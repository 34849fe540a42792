/*
 * An enemy that sprays lice while its "攻擊_顫動" action plays. During that action, afterWork ticks a
 * 0.4 second clock, and each time it ends it creates a FallArrow showing the "Character/Lice"
 * asset with a random upward launch. The rest is standard monster setup, with targeting set in
 * LicerAI.
 */
using Talribex.ActSystem;
using Talribex.AI;
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.Time;
using UnityEngine;

namespace Night
{
    class LicerAI : AIGraph
    {
        Licer licer;
        RangeClock randomTimeClock = new RangeClock(3, 6);
        Clock touchClock = new Clock(2);

        public LicerAI(Licer _licer) : base(SID.LICER)
        {
            licer = _licer;
            setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3);
        }

        
    }

    public class Licer : StageActObj
    {
        /// <summary>
        /// Empty, so doSoftBlockX gets no object types to block.
        /// </summary>
        private static int[] vBlockObjID = new int[] { };

        Clock liceCouner = new Clock(0.4f);

        public Licer()
        {
            defZ = 0.5f;
            filePathName = "Character/Licer";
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
            addAIGraph(new LicerAI(this));
            queryLifeBar();
        }

        

        

        public override void _beHitAI(StageObj activeObj, Talribex.ActSystem.AE_Overlap.HURT hurtType, Point force, float hurtTime, int attackDamageGate, bool bHurtFront)
        {
            base._beHitAI(activeObj, hurtType, force, hurtTime, attackDamageGate, bHurtFront);
        }

        public override void preWork(Talribex.SideScroller.StageInfo info)
        {
            base.preWork(info);
            KeyMan key = (KeyMan)info.keyMan;
        }


        public override void afterWork(Talribex.SideScroller.StageInfo info)
        {
            base.afterWork(info);

            // The clock only advances during this action. For example, a 1.3 second shake spawns
            // lice at 0.4, 0.8 and 1.2 seconds.
            if(actSys.curAct.name == "攻擊_顫動")
            {
                liceCouner.work(info.timeInfo.timePass);
                if(liceCouner.bEnd)
                {
                    liceCouner.restart();
                    FallArrow obj = (FallArrow)info.stage.createObj(SID.FALL_ARROW);
                    // Each spawned object has bNoHurt set and a hurtTime of 0.04.
                    obj.hurtTime = 0.04f;
                    obj.bNoHurt = true;
                    // The starting (±5, 3) is overwritten: x becomes an integer from 2 to 7 and y
                    // becomes 16 or 17, since integer Range excludes the max. x is then negated
                    // half the time, so facing has no effect on the launch, which starts from
                    // centerPos.
                    Point v0 = new Point(bFaceRight ? 5 : -5, 3);
                    v0.x = UnityEngine.Random.Range(2, 8);
                    v0.y = UnityEngine.Random.Range(16, 18);
                    if (UnityEngine.Random.Range(0, 2) == 0)
                        v0.x = -v0.x;
                    obj.init(this, centerPos, v0, "Character/Lice");
                }
            }

            doSoftBlockX(vBlockObjID, info);
        }

        
    }
}
