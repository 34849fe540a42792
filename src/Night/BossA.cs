/*
 * Holds three cooperating game objects. BossAAI builds a hard-coded AI graph whose works refer to
 * each other by string state names. BossA is a boss actor that drains its animation notifies every
 * frame to create or fade water-jet, explosion and poison effects, then aims them between two
 * spine bones. The water jet also knocks back the main object where its line crosses that object's
 * rect. BossLaser is a homing projectile that steps through RAISE, TRACK and STRAIGHT until a hit
 * on the hero or its life clock sets END.
 */
using Talribex.SideScroller;
using Talribex.ActSystem;
using Talribex.Geometry;
using Talribex.Time;
using Talribex.Physic;
using Talribex.Effect;
using Talribex.AI;

namespace Night
{
    /// <summary>
    /// When _bReadFile is true the constructor returns right after setTargetInfo, so the hard-coded
    /// works below are only added otherwise.
    /// </summary>
    class BossAAI : AIGraph
    {
        public BossAAI() : base(SID.BOSS_A)
        {
            setTargetInfo(vTargetOfMonster, TARGET.FIRST, 3f);
            if (_bReadFile)
            {
                return;
            }
            clearAI();
            // Each work receives the names of other states as strings, such as the attack names
            // that AIAttack also lists below.
            addAIWork(new AIGroundPatrol("地面追擊"));
            addAIWork(new AIHurt("地面追擊"));
            addAIWork(new AIParry("地面追擊"));

            addAIWork(new AIGroundChase("攻擊/第一段", "地面巡邏"));

            addAIWork(new AIAttack(true, "受傷", "地面追擊", new string[] { "攻擊/第一段", "攻擊/第二段" }, null, null));
            addAIWork(new AIFallBack("地面追擊"));
            addAIWork(new AIDeath());
        }
    }

    //==BossA==
    public class BossA : StageActObj
    {

        /// <summary>
        /// Uses the same setup pattern as BlueZombie, but attaches BossAAI and does not call
        /// queryLifeBar.
        /// </summary>
        public BossA()
        {
            defZ = 0.5f;
            filePathName = "Character/BossA";

            softBlock = PhysicObj.SOFT_BLOCK.SOFT;
            bUseInput = false;
            bNoWriteEditor = false;
            bNoAutoRelease = false;

            mRecordMode = RecordMode.NORMAL;

            selfCollideBit = 2;
            targetCollideBit = 5;
            attackTargetFlag = 1;

            queryUnitAttr(false);

            queryActiveOverlapGroup();

            queryPassiveOverlap(4);
            addAIGraph(new BossAAI());
        }

        public override void preWork(StageInfo info)
        {
            base.preWork(info);

            var IM = info.keyMan;
        }

        /// <summary>
        /// Runs only while a jet effect exists. It places the effect at bone WaterJet1 and rotates
        /// it toward WaterJet2. waterExplodeEffect is non-null here, because the start notify
        /// creates it whenever it is missing and the end notify clears both fields together.
        /// </summary>
        private void doWaterJet(StageInfo info)
        {
            if (waterJetEffect != null)
            {
                Point pos1 = aniObj.getBonePosSpine("WaterJet1", pos, 1f, bFaceRight);
                Point pos2 = aniObj.getBonePosSpine("WaterJet2", pos, 1f, bFaceRight);
                waterJetEffect.setPosition(pos1);
                Point dir = new Point(pos1, pos2);
                float rad = Talribex.Math.getRad(dir.x, dir.y);
                waterJetEffect.setRotateZ(rad);

                // Scaling dir to length 1000 makes the hit line reach 1000 units beyond WaterJet1,
                // however close the two bones are.
                dir.normalize(1000f);
                pos2 = pos1;
                pos2.shift(dir);
                Line lineEffect = new Line(pos1, pos2);
                Point outPos = default(Point);
                StageActObj hero = (StageActObj)info.stage.getMainObj();
                // When the line crosses the main object's rect, outPos receives the crossing
                // point, and the explosion effect is moved there.
                if (hero.rect.getIntersectionNear(lineEffect, ref outPos))
                {
                    waterExplodeEffect.setPosition(outPos);
                    // IndexOf returning -1 means the act name lacks that substring. Knockback is
                    // skipped while it is present; otherwise it would restart on every frame the
                    // line keeps hitting.
                    if(hero.actSys.curAct.name.IndexOf("擊飛") < 0)
                    {
                        hero.startActFallBack(new Point(7, 14), AE_Overlap.HURT.HIT_FALL_BACK);
                    }
                }
            }
        }

        /// <summary>
        /// Aims the poison effect the same way as the jet, but does no hit test.
        /// </summary>
        private void doPoisonWater(StageInfo info)
        {
            if (poisonEffect != null)
            {
                Point pos1 = aniObj.getBonePosSpine("WaterJet1", pos, 1f, bFaceRight);
                Point pos2 = aniObj.getBonePosSpine("WaterJet2", pos, 1f, bFaceRight);
                poisonEffect.setPosition(pos1);
                Point dir = new Point(pos1, pos2);
                float rad = Talribex.Math.getRad(dir.x, dir.y);
                poisonEffect.setRotateZ(rad);
            }
        }

        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);
            doSoftBlockX(vBlockObjID, info);

            // The flip is taken from the current facing and only matters for effects created
            // during this frame.
            EffectInfo.FLIP effFlip = bFaceRight ? EffectInfo.FLIP.RIGHT : EffectInfo.FLIP.LEFT;

            // Pops until the queue is empty, so every notify queued since the previous frame is
            // handled here.
            AE_Notify notify = actSys.popNotify();
            while (notify != null)
            {
                // A repeated start fades the old jet over 0.5 and replaces it, while an existing
                // explosion effect is kept and reused.
                if (notify.info == "水柱/開始")
                {
                    if (waterJetEffect != null)
                    {
                        waterJetEffect.beginFade(0.5f);
                    }
                    waterJetEffect = EffectMan.AddEffectInternal("Effect/Each-uisge/WaterJet", 9999, 2, centerPos, 0.5f, effFlip);
                    if (waterExplodeEffect == null)
                    {
                        waterExplodeEffect = EffectMan.AddEffectInternal("Effect/Each-uisge/WaterJetExplosion", 999999, 2, centerPos, -2f, effFlip);
                    }
                }
                else if (notify.info == "水柱/結束")
                {
                    if (waterJetEffect != null)
                    {
                        waterJetEffect.beginFade(0.5f);
                        waterJetEffect = null;
                    }
                    if (waterExplodeEffect != null)
                    {
                        waterExplodeEffect.beginFade(0.5f);
                        waterExplodeEffect = null;
                    }
                }
                // This is a separate if chain, but since info is compared for equality, a notify
                // still matches at most one branch.
                if (notify.info == "毒霧/開始")
                {
                    if (poisonEffect != null)
                    {
                        poisonEffect.beginFade(0.5f);
                    }
                    poisonEffect = EffectMan.AddEffectInternal("Effect/Each-uisge/PoisonWater", 9999, 2, centerPos, -2f, effFlip);
                }
                else if (notify.info == "毒霧/結束")
                {
                    if (poisonEffect != null)
                    {
                        poisonEffect.beginFade(0.5f);
                        poisonEffect = null;
                    }
                }
                notify = actSys.popNotify();
            }

            // Aiming runs after the notify loop, so effects created this frame are positioned
            // before it ends.
            doWaterJet(info);
            doPoisonWater(info);
        }

        /// <summary>
        /// Each field is null while its effect is inactive, and beginFade is called before a field
        /// is replaced or cleared.
        /// </summary>
        EffectInfo waterJetEffect;
        EffectInfo poisonEffect;
        EffectInfo waterExplodeEffect;

        /// <summary>
        /// Unlike BlueZombie, this list omits HEAVY_KNIGHT.
        /// </summary>
        static int[] vBlockObjID = { SID.MINION_A, SID.HERO };
    }

    //==BossLaser==
    public class BossLaser : ExtObj
    {
        /// <summary>
        /// The modes normally run RAISE, then TRACK, then STRAIGHT. END can be set from any mode by
        /// a hit or the life clock.
        /// </summary>
        public enum MODE { RAISE, TRACK, STRAIGHT, END };

        /// <summary>
        /// These templates are shared by all lasers and are built lazily by the first constructor
        /// that runs _init.
        /// </summary>
        private static EffectInfo preLoadEffectInfo;
        private static EffectInfo preLoadExplodeInfo;

        EffectInfo headEffectinfo;
        float raiseSpeed = 6;
        const float INIT_RAISE_SPEED = 6f;
        const float MIN_RAISE_SPEED = 0.5f;

        public MODE mode;
        Point raiseTargetPos;
        UnityEngine.BoxCollider2D box2D;

        /// <summary>
        /// When this clock reports bEnd, work forces END whatever the current mode is.
        /// </summary>
        Clock lifeClock = new Clock(20f);
        float raiseTime;
        float initFloatRad;
        Point curPos;
        Point prePos;
        Hero hero;
        Point trackdDir;
        const float MAX_SPEED = 20f;
        float trackSpeed;
        const float TRACK_SPEED_INC = 6f;

        /// <summary>
        /// The laser rises from initPos toward a point raiseHeight above it. It registers itself
        /// with ExtObjMan and casts the stage's main object to Hero for tracking and hits.
        /// </summary>
        public BossLaser(MODE initMode, Point initPos, float raiseHeight)
        {
            _init();

            mode = initMode;
            initFloatRad = UnityEngine.Random.Range(0f, Talribex.Math.degreeToRad(90f));
            raiseTargetPos = initPos;
            raiseTargetPos.y += raiseHeight;
            curPos = initPos;

            headEffectinfo = EffectMan.AddEffectInternal(preLoadEffectInfo);
            headEffectinfo.setPosition(initPos);
            // The collider on the head effect is what doHitHero tests against the hero's rect.
            box2D = headEffectinfo.goEffect.GetComponentInChildren<UnityEngine.BoxCollider2D>();

            ExtObjMan.theOne.add(this);

            hero = (Hero)Game.theOne.curStage.getMainObj();
            // If the laser starts in STRAIGHT, this initial aim at the hero's center is the
            // direction it flies.
            trackdDir = new Point(curPos, hero.centerPos);
        }

        private void _init()
        {
            if(preLoadEffectInfo == null)
            {
                preLoadEffectInfo = new EffectInfo();
                preLoadEffectInfo.effectPathName = "Character/FinalBoss/VFX_Material/FinalBoss_2_autotrack_lacer";
                preLoadEffectInfo.maxEmitTime = 999999;
                preLoadEffectInfo.maxLeftTime = 0.01f;
                preLoadEffectInfo.localZ = -2f;
                preLoadEffectInfo.preCreateFreeGameObject();
            }
            if(preLoadExplodeInfo == null)
            {
                preLoadExplodeInfo = new EffectInfo();
                preLoadExplodeInfo.effectPathName = "Character/FinalBoss/VFX_Material/FinalBoss_2_autotrack_lacer_explosion";
                preLoadExplodeInfo.maxEmitTime = 999999;
                preLoadExplodeInfo.maxLeftTime = 0.01f;
                preLoadExplodeInfo.localZ = -2f;
                preLoadExplodeInfo.preCreateFreeGameObject();
            }
        }

        public override bool isEnd()
        {
            return mode == MODE.END;
        }

        /// <summary>
        /// Skipped while the hero is dodging. On overlap it ends the laser, applies damage facing
        /// the way diff.x points (a zero step counts as not right), fades the head and spawns the
        /// explosion at curPos.
        /// </summary>
        private void doHitHero(Point diff)
        {
            if(!hero.actSys.isDodge())
            {
                Rect boxRect = new Rect(box2D);
                if (hero.rect.isOverlap(boxRect))
                {
                    mode = MODE.END;
                    DamageCom hit = headEffectinfo.goEffect.GetComponent<DamageCom>();
                    hit.setInitDir(null, diff.x > 0);
                    hit.applyHit(hero);
                    headEffectinfo.beginFade();
                    EffectInfo effExplode = EffectMan.AddEffectInternal(preLoadExplodeInfo);
                    effExplode.setPosition(curPos);
                }
            }
        }

        /// <summary>
        /// The speed used for this frame's move is captured before the decay, so any slowdown only
        /// takes effect next frame.
        /// </summary>
        private void workRaise(float timePass)
        {
            Point oldPos = curPos;
            raiseTime += timePass;

            float curRaiseSpeed = raiseSpeed;
            // Near the target the speed decays at TRACK_SPEED_INC per second down to 0.5. For
            // example, at timePass 0.1 it goes from 6 to 5.4.
            if (curPos.isShorter(raiseTargetPos, 2.2f))
            {
                raiseSpeed -= timePass * TRACK_SPEED_INC;
                if(raiseSpeed < MIN_RAISE_SPEED)
                {
                    raiseSpeed = MIN_RAISE_SPEED;
                }
            }

            bool bEnd = curPos.moveTo(raiseTargetPos, curRaiseSpeed * timePass);
            headEffectinfo.setPosition(curPos);
            if (bEnd)
            {
                mode = MODE.TRACK;
                // Tracking starts from the decayed raise speed and then accelerates.
                trackSpeed = raiseSpeed;
            }
            Point diff = new Point(oldPos, curPos);
            doHitHero(diff);
        }

        /// <summary>
        /// Homes on the hero's current center, speeding up by 6 per second to a cap of 20. Starting
        /// from 0.5, one second later it is 6.5.
        /// </summary>
        private void workTrack(float timePass)
        {
            // Within 10 units the laser stops steering and switches to STRAIGHT, without moving
            // this frame.
            if (curPos.isShorter(hero.centerPos, 10f))
            {
                mode = MODE.STRAIGHT;
                trackdDir.normalize(MAX_SPEED);
                return;
            }

            Point oldPos = curPos;

            trackSpeed += timePass * TRACK_SPEED_INC;
            if (trackSpeed > MAX_SPEED)
            {
                trackSpeed = MAX_SPEED;
            }
            bool bEnd = curPos.moveTo(hero.centerPos, trackSpeed * timePass);
            headEffectinfo.setPosition(curPos);
            Point diff = new Point(oldPos, curPos);
            // The unit direction of the last step is kept so that STRAIGHT continues along it.
            trackdDir = diff;
            trackdDir.normalize(1f);

            doHitHero(diff);
        }

        /// <summary>
        /// Flies along the fixed direction and never changes mode itself; only a hit or the life
        /// clock ends it. Each step is trackSpeed*timePass long, so at speed 20 and timePass 0.05
        /// it moves 1 unit.
        /// </summary>
        private void workStraight(float timePass)
        {
            Point oldPos = curPos;

            trackSpeed += timePass * TRACK_SPEED_INC;
            if (trackSpeed > MAX_SPEED)
            {
                trackSpeed = MAX_SPEED;
            }
            trackdDir.normalize(trackSpeed * timePass);
            curPos.shift(trackdDir);
            headEffectinfo.setPosition(curPos);
            Point diff = new Point(oldPos, curPos);

            doHitHero(diff);
        }

        /// <summary>
        /// In END no movement branch runs, but the life clock still ticks.
        /// </summary>
        public override void work(float timePass)
        {
            if (mode == MODE.RAISE)
            {
                workRaise(timePass);
            }
            else if (mode == MODE.TRACK)
            {
                workTrack(timePass);
            }
            else if (mode == MODE.STRAIGHT)
            {
                workStraight(timePass);
            }
            lifeClock.work(timePass);
            if (lifeClock.bEnd)
            {
                mode = MODE.END;
            }
            prePos = curPos;
        }

        /// <summary>
        /// Fades the head effect if it exists.
        /// </summary>
        public override void release()
        {
            if(headEffectinfo != null)
            {
                headEffectinfo.beginFade();
            }
        }
    }
}
