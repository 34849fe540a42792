/*
 * Defines a flying monster that hovers with gravity off and runs an air-only AI graph of hide,
 * chase, rush and retreat works. While it is alive it has no target collide bits. Once it is dead,
 * afterWork turns gravity on and sets the bits to 5, so the body falls and collides. Its attack is
 * dealt by hand in afterWork during the rush's FIRE mode, when the AttackBox collider overlaps the
 * AI target. The attack is gated by a 2-second delay that being hit restarts.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using Talribex.AI;
using Talribex.ActSystem;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.Input;
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.Time;
using Rect = Talribex.Geometry.Rect;

namespace Night
{
    class BabyFlyAI : AIGraph
    {
        public BabyFlyAI() :
            base(SID.BABY_FLY)
        {
            setTargetInfo(vTargetOfMonster, AIGraph.TARGET.FIRST, 3.0f);

            // When _bReadFile is set, the constructor stops after target setup and skips the
            // hand-built works below.
            if (_bReadFile)
            {
                return;
            }

            clearAI();

            // Air
            addAIWork(new AIHideAir("休息", "落下", "空中追擊"));

            AIAirChase airChase = new AIAirChase("空中衝撞");
            addAIWork(airChase);

            AIAirRush airRush = new AIAirRush("攻擊", "空中追擊", "空中撤退");
            addAIWork(airRush);

            AIAirRetreat airRetreat = new AIAirRetreat("空中追擊");
            addAIWork(airRetreat);
        }
    }

    public class BabyFly : StageActObj
    {
        /// <summary>
        /// Empty, so doSoftBlockX pushes against no types.
        /// </summary>
        static int[] vBlockObjID = { };
        /// <summary>
        /// Gate for the contact attack. It is set to ended in the constructor so the first contact
        /// hits at once, and it only advances during FIRE mode.
        /// </summary>
        Talribex.Time.Clock attackDelay = new Clock(2f);

        public BabyFly()
        {
            defZ = 0.5f;
            gravityScale = 0.0f;
            filePathName = "Character/BabyFly";
            softBlock = PhysicObj.SOFT_BLOCK.SOFT;

            bUseInput = false;
            bNoWriteEditor = false;
            bNoAutoRelease = false;
            mRecordMode = StageObj.RecordMode.NORMAL;

            selfCollideBit = 8;
            targetCollideBit = 0;
            attackTargetFlag = 0x01;

            queryUnitAttr(false);
            queryActiveOverlapGroup();
            queryPassiveOverlap(4);
            
            addAIGraph(new BabyFlyAI());

            queryLifeBar();

            attackDelay.setEnd();
        }

        public override void _beHitAI(StageObj activeObj, AE_Overlap.HURT hurtType, Point force, float hurtTime, int attackDamageGate, bool bHurtFront)
        {
            base._beHitAI(activeObj, hurtType, force, hurtTime, attackDamageGate, bHurtFront);

            // Being hit restarts the 2-second wait before the fly's next contact hit.
            this.attackDelay.restart();
        }

        public override void preWork(StageInfo info)
        {
            base.preWork(info);
        }
        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);

            doSoftBlockX(vBlockObjID, info);

            if( unitAttr.bDead )
            {
                gravityScale = 1;
                targetCollideBit = 5;
                buffEffectman.release();
            }
            else
            {
                gravityScale = 0;
                targetCollideBit = 0;
            }

            AIWork aiWork = aiGraph.getCurAIWork();
            if (aiWork is AIAirRush)
            {
                AIAirRush airRush = (AIAirRush)aiWork;
                if (airRush.mode == AIAirRush.MODE.FIRE)
                {
                    // The delay ticks only while the rush is in FIRE mode, so time spent in other
                    // works does not count toward it.
                    attackDelay.work(info.timeInfo.timePass);
                    if (attackDelay.bEnd == false)
                    {
                        return;
                    }
                    Rect attackRect = new Rect(aniObj.getGO("AttackBox").GetComponent<BoxCollider2D>());
                    StageObj targetObj = aiData.targetObj;
                    if (targetObj == null)
                        return;

                    if (attackRect.isOverlap(targetObj.rect) == false)
                        return;

                    if (targetObj != null)
                    {
                        if (targetObj.isDead()) return;
                        StageActObj targetAct = (StageActObj)targetObj;
                        // A dodging target takes no damage, and the rush is not told a hit landed.
                        if (targetAct.actSys.isDodge() == false)
                        {
                            // The target is turned to face the fly, opposite to the fly's own
                            // facing.
                            targetAct.bFaceRight = !bFaceRight;
                            float rateDef = 0f;
                            if (targetAct is Hero)
                            {
                                rateDef = ((Hero)targetAct).getTotalDEFRate(true);
                            }
                            else
                            {
                                rateDef = 0;
                            }

                            // Damage is ATK scaled down by the hero's defense rate; other actors
                            // get no reduction. For example, ATK 40 with a rate of 0.25 gives
                            // (int)(40 × 0.75) = 30 HP removed.
                            int realAtk = (int)(this.unitAttr.getMonsterATK() * (1f - rateDef));
                            targetAct.unitAttr.HP.add(-realAtk);
                            if (targetAct is Hero)
                            {
                                // HP has already been removed above; these calls apply the hit
                                // reaction with force (1, 0).
                                targetAct._beHitHero(this, 0f, AE_Overlap.HURT.NORMAL_BACK, new Point(1f, 0), 99.99f, 0, true);
                            }
                            else
                            {
                                targetAct._beHitAI(this, AE_Overlap.HURT.NORMAL_BACK, new Point(1f, 0), 99.99f, 30, true);
                            }
                            targetAct.showBloodDefault(centerPos, bFaceRight);
                            // Reached only after a hit lands on a target that is not dodging.
                            airRush.onBeHitStop();
                        }
                    }
                }
            }
        }
    }
}
