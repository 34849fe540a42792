/*
 * Runs a flying poison enemy that can hang as a standing platform. The constructor builds the
 * shared dust effect once, turns off gravity and adds the MothPoison AI graph. Each afterWork
 * counts down a few ticks after reset and then lays a platform line between two animation anchors.
 * When the moth leaves its rest act, afterWork eases the sprite back to zero rotation and removes
 * the platform after a countdown. During an AIAirRush attack, afterWork deals direct damage to the
 * AI's target when the attack box overlaps it. defRotateZ is edited, saved and loaded, and becomes
 * the resting tilt.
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
using Editor = Talribex.Editor;
using Talribex.Effect;
using Rect = Talribex.Geometry.Rect;

namespace Night
{
    public class MothPoison : StageActObj
    {
        Hero hero;

        /// <summary>
        /// Shared by all instances; only the first constructed MothPoison fills it in, and later
        /// ones reuse it.
        /// </summary>
        static EffectInfo preloadDustEffectInfo;
        EffectInfo dustEffectInfo;

        /// <summary>
        /// Physics line group registered as a platform; null whenever no platform exists, which is
        /// what checkWind and checkBeginFly test.
        /// </summary>
        LineGroup platformLG;
        /// <summary>
        /// Number of afterWork calls after a reset before the platform is built: 5, 4, 3, 2, 1,
        /// then the build happens as the count reaches 0.
        /// </summary>
        const int MAX_BUILD_PLATFORM_TICK = 5;
        /// <summary>
        /// Editor-set tilt that is saved with the object; curRotateZ is the tilt actually applied
        /// each frame and eased toward 0 when the platform is being removed.
        /// </summary>
        float defRotateZ;
        float curRotateZ;

        public MothPoison()
        {
            if (preloadDustEffectInfo == null)
            {
                preloadDustEffectInfo = new EffectInfo();
                preloadDustEffectInfo.effectPathName = "Effect/Enemies/MothPoison/MothPoisonAtt01";
                preloadDustEffectInfo.maxEmitTime = 1.5f;
                preloadDustEffectInfo.maxLeftTime = 5f;

                preloadDustEffectInfo.localZ = -2f;
                preloadDustEffectInfo.flip = EffectInfo.FLIP.NULL;
                preloadDustEffectInfo.preCreateFreeGameObject();
            }

            this.bCheckWaterSurface = false;
            defZ = 0.5f;
            this.gravityScale = 0f;
            this.filePathName = "Character/MothPoison";
            this.softBlock = PhysicObj.SOFT_BLOCK.SOFT;
            bUseInput = false;

            bNoWriteEditor = false;
            bNoAutoRelease = false;
            mRecordMode = RecordMode.NORMAL;

            this.selfCollideBit = PhysicMan.BIT_3;
            this.targetCollideBit = 0;
            this.attackTargetFlag = 1;

            this.queryUnitAttr(false);
            this.queryActiveOverlapGroup();
            this.queryPassiveOverlap(4);

            addAIGraph(new MothPoisonAI());

            hero = Game.theOne.curStage.getMainObj() as Hero;

            // Both clocks start finished, so no dust timing and no platform removal countdown runs
            // until something restarts them.
            dustClock.setEnd();
            delPlatformClock.setEnd();
        }

        public override void resetStatusPos()
        {
            base.resetStatusPos();
            dustClock.setEnd();
            delPlatformClock.setEnd();
            // Restarting the tick count makes afterWork rebuild the platform a few frames after
            // every reset.
            buildPlatformTick = MAX_BUILD_PLATFORM_TICK;

            // The ambush act is chosen from initIdleType; any other value leaves the AI graph
            // where it was.
            if(initIdleType == INIT_IDLE.HIDE_HIGH)
            {
                this.aiGraph.start("高處埋伏", aiData);
            }
            else if(initIdleType == INIT_IDLE.HIDE_GROUND)
            {
                this.aiGraph.start("地面埋伏", aiData);
            }

            this.updateActAni();
        }

        public void buildPlatform()
        {
            clearPlatform();
            // Animation positions are refreshed first so the Ground_A and Ground_B anchors reflect
            // the current pose before the line is taken from them.
            updateAniPos();
            GameObject goGround_A = aniObj.getGO("Ground_A");
            GameObject goGround_B = aniObj.getGO("Ground_B");

            // If either anchor is missing, no platform is created and platformLG stays null after
            // clearPlatform.
            if(goGround_A != null && goGround_B != null)
            {
                Line l = new Line(goGround_A, goGround_B);
                if(platformLG != null)
                {
                    Game.theOne.curStage.physicMan.delExtLine(platformLG);
                }
                platformLG = Game.theOne.curStage.physicMan.addExtLine(Floor.TYPE.PLATFORM, l);
            }
        }

        void clearPlatform()
        {
            if(platformLG != null)
            {
                // The physics line is removed only while a current stage exists, but the reference
                // is dropped in every case, so a second call does nothing.
                if(Game.theOne != null && Game.theOne.curStage != null)
                {
                    Game.theOne.curStage.physicMan.delExtLine(platformLG);
                }
                platformLG = null;
            }
        }

        public override void _beHitAI(
            StageObj activeObj,
            AE_Overlap.HURT hurtType, Point force,
            float hurtTime, int attackDamageGate, bool bHurtFront
        )
        {
            base._beHitAI(activeObj, hurtType, force, hurtTime, attackDamageGate, bHurtFront);
            // Being hit restarts attackDelay, so contact damage is held back for another
            // CLOCK_ATTACK of elapsed time.
            this.attackDelay.restart();
        }


        public override void preWork(StageInfo info)
        {
            base.preWork(info);
            KeyMan key = (KeyMan)info.keyMan;

        }


        void beginDust()
        {
            this.dustClock.restart();
            // The effect is created from the shared preloaded info and placed at the moth's
            // current position.
            this.dustEffectInfo = EffectMan.AddEffectInternal(preloadDustEffectInfo);
            this.dustEffectInfo.setPosition(pos);
        }

        public void checkWind()
        {
            // Knocks a resting moth off its platform by switching to the "落下" act; it has no
            // effect when there is no platform or the moth is not resting.
            if(platformLG != null && actSys.curAct.name == "休息")
            {
                actSys.startAct("落下");
            }
        }

        void checkBeginFly()
        {
            // Starts the removal countdown once the moth is in any act other than "休息" while its
            // platform still exists.
            if(platformLG != null && actSys.curAct.name != "休息")
            {
                delPlatformClock.restart();
            }
        }

        void doPlatform(StageInfo info)
        {
            if(!delPlatformClock.bEnd)
            {
                // Tilt moves toward 0 by at most 90 * timePass per frame; starting from 45, it
                // reaches 0 after 0.5 units of elapsed time, before the 1-unit countdown clears
                // the platform.
                curRotateZ = Talribex.Math.stepNear(0f, curRotateZ, 90f * info.timeInfo.timePass);
                delPlatformClock.work(info.timeInfo.timePass);
                if(delPlatformClock.bEndNow)
                {
                    clearPlatform();
                }
            }
            else
            {
                // With no countdown running, checks each frame whether the moth has taken off;
                // after clearPlatform has run, platformLG is null, so the countdown is not
                // restarted.
                checkBeginFly();
            }
        }

        int buildPlatformTick = MAX_BUILD_PLATFORM_TICK;
        
        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);
            doPlatform(info);

            // The count stays at 0 after the build, so the platform is built once per reset.
            if(buildPlatformTick > 0)
            {
                buildPlatformTick--;
                if(buildPlatformTick == 0)
                {
                    buildPlatform();
                }
            }
            
            // The tilt is applied before the death check, so it is also applied on frames where
            // the moth is dead.
            aniObj.setExtRotateZ(curRotateZ);
            
            // A dead moth drops its platform, gets targetCollideBit 5 and releases its buff
            // effects, then skips AI and attack handling.
            if(this.unitAttr.bDead)
            {
                clearPlatform();
                targetCollideBit = 5;
                this.buffEffectman.release();
                return;
            }

            // While alive, gravity and target collision are forced back to 0 every frame.
            this.gravityScale = 0f;
            this.targetCollideBit = 0;

            // All queued notifications are drained; only "攻擊" starts the dust effect.
            AE_Notify n = actSys.popNotify();
            while(n != null)
            {
                if(n.info == "攻擊")
                {
                    beginDust();
                }
                n = actSys.popNotify();
            }

            AIWork aiWork = aiGraph.getCurAIWork();
            if(aiWork is AIAirRush)
            {
                AIAirRush aiMove = (AIAirRush)aiWork;

                if(aiMove.mode == AIAirRush.MODE.ATTACK)
                {
                    // attackDelay advances only while the rush is in attack mode; until it ends,
                    // no contact damage is dealt.
                    this.attackDelay.work(info.timeInfo.timePass);
                    if(this.attackDelay.bEnd == false)
                    {
                        return;
                    }
                    
                    // The hit area comes from the BoxCollider2D on the AttackBox animation object.
                    Rect r = new Rect(aniObj.getGO("AttackBox").GetComponent<BoxCollider2D>());
                    StageObj so = this.aiData.targetObj;
                    if(so == null) return;
                    if (!r.isOverlap(so.rect))
                    {
                        return;
                    }
      
                    if(so != null)
                    {
                        if (so.isDead())
                        {
                            return;
                        }
                        StageActObj target = (StageActObj) so;
                        // A dodging target takes no damage; otherwise it is turned to face the
                        // moth.
                        if (target.actSys.isDodge() == false)
                        {
                            target.bFaceRight = !this.bFaceRight;
                            float def = 0f;
                            if(target is Hero)
                            {
                                def = ((Hero)target).getTotalDEFRate(true);
                            }
                            else
                            {
                                def = 0f;
                            }
                            // Damage is ATK * (1 - defence rate), truncated; for example, ATK 100
                            // against a Hero with rate 0.25 gives 75. Non-Hero targets use a rate
                            // of 0.
                            int damage = (int)(unitAttr.getMonsterATK() * (1-def));
                            target.unitAttr.HP.add(-damage);
                            if(target is Hero)
                            {
                                // Heroes go through _beHitHero with a 0.5 hurt time; other targets
                                // go through _beHitAI with a 99.99 hurt time and damage gate 30.
                                target._beHitHero(this, 0f, AE_Overlap.HURT.NORMAL_BACK, new Point(1.0f, 0f), 0.5f, 0, true);
                            }
                            else
                            {
                                target._beHitAI(this, AE_Overlap.HURT.NORMAL_BACK, new Point(1.0f, 0f), 99.99f, 30, true);
                            }
                            
                            
                            target.showBloodDefault(centerPos, bFaceRight);
                            target.showDamageInfo(damage);
                            // After a hit lands, the air rush is told to stop.
                            aiMove.onBeHitStop();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Durations in timePass units for the dust clock, the delay before contact damage, and the
        /// platform removal countdown.
        /// </summary>
        const float CLOCK_DUST = 2f;
        const float CLOCK_ATTACK = 2f;
        const float CLOCK_DEL_PLATFORM = 1f;

        Talribex.Time.Clock dustClock = new Talribex.Time.Clock(CLOCK_DUST);
        Talribex.Time.Clock attackDelay = new Talribex.Time.Clock(CLOCK_ATTACK);
        Talribex.Time.Clock delPlatformClock = new Talribex.Time.Clock(CLOCK_DEL_PLATFORM);

        public override void makeGUI()
        {
            base.makeGUI();
            float old = defRotateZ;
            defRotateZ = Editor.ED_GUI.FloatField("旋轉Z", defRotateZ, 200);

            // Rebuilds the platform whenever the editor value changes, so the platform line
            // follows the edit.
            if(old != defRotateZ)
            {
                buildPlatform();
            }

            // While resting, the applied tilt tracks the edited value immediately.
            if(actSys.curAct.name == "休息")
            {
                curRotateZ = defRotateZ;
            }
        }

        /// <summary>
        /// Writes version byte 0 and then defRotateZ; read must consume them in the same order.
        /// </summary>
        public override void write(BinWriter io)
        {
            base.write(io);
            byte bytesVersion = 0;
            io.write(bytesVersion);
            io.write(defRotateZ);
        }

        public override void read(BinReader io)
        {
            base.read(io);
            byte bytesVersion = 0;
            // The version byte is read but not checked.
            io.read(out bytesVersion);
            io.read(out defRotateZ);
            // A loaded moth starts at its saved tilt.
            this.curRotateZ = defRotateZ;
        }

        public override void release()
        {
            base.release();
            // Removes the platform line so it does not stay in physics after the object is
            // released.
            clearPlatform();
        }
    }
}
