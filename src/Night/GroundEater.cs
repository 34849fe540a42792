/*
 * A projectile that falls under gravity until it touches ground, then waits there as a hidden trap
 * until a monster overlaps it or its lifetime runs out. The constructor registers it with
 * ExtObjMan and spawns the falling effect. After that, work drives a FALL, HIDE, HURT, END state
 * machine, and isEnd reports END. Each phase swaps effects: the hide effect's BoxCollider2D gives
 * the trigger area, and the hurt effect's collider gives the damage area, which is checked after a
 * short delay.
 */
using UnityEngine;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.Time;
using Rect = Talribex.Geometry.Rect;
namespace Night
{
    public class GroundEater : ExtObj
    {
        /// <summary>
        /// Only FALL, HIDE and HURT do work; END just makes isEnd true.
        /// </summary>
        enum MODE
        {
            FALL,
            HIDE,
            HURT,
            END
        }

        /// <summary>
        /// lifeTime replaces the 2-second default and counts down only while hidden;
        /// _preloadEffectInfoRoot becomes the hurt template.
        /// </summary>
        public GroundEater(float speedX, Hero _hero, int _hitDmg, int _lowHP, Point initPos, float lifeTime, EffectInfo _effectInfoFall, EffectInfo _preloadEffectInfoHide, EffectInfo _preloadEffectInfoRoot)
        {
            moveSpeedX = speedX;
            curPos = initPos;
            prePos = curPos;
            hero = _hero;
            lifeClock.set(lifeTime);
            hitDmg = _hitDmg;
            lowHP = _lowHP;
            preloadEffectInfoHide = _preloadEffectInfoHide;
            preloadEffectInfoHurt = _preloadEffectInfoRoot;
            ExtObjMan.theOne.add(this);

            effectInfoFall = EffectMan.AddEffectInternal(_effectInfoFall);
            effectInfoFall.setPosition(initPos);
        }
        public override bool isEnd()
        {
            return mode == MODE.END;
        }
        MODE mode = MODE.FALL;

        EffectInfo preloadEffectInfoHide;
        EffectInfo preloadEffectInfoHurt;

        Clock lifeClock = new Clock(2f);
        /// <summary>
        /// This is the delay between entering HURT and the damage check.
        /// </summary>
        Clock hurtClock = new Clock(0.2f);

        EffectInfo effectInfoFall = null;
        EffectInfo effectInfoHide = null;
        EffectInfo effectInfoHurt = null;
        
        Point curPos;
        Rect rootRect;
        Rect hurtRect;

        Hero hero = null;

        int hitDmg = 50;
        int lowHP = 100;

        float moveSpeedX;
        float speedY = 0;

        Point prePos;

        /// <summary>
        /// Trigger test used while hidden: the target must pass ItemSpell.CheckCanHitTarget against
        /// the stage's main object, be a living StageActObj, and overlap rootRect. updateBoxRect
        /// runs first so the overlap uses the target's current box.
        /// </summary>
        public bool fnObjFilterCheckRoot(Talribex.SideScroller.StageObj so)
        {
            if (ItemSpell.CheckCanHitTarget(Game.theOne.curStage.getMainObj(), so) == false)
            {
                return false;
            }

            StageActObj sao = so as StageActObj;
            if (sao == null)
            {
                return false;
            }

            if (sao.unitAttr.bDead)
            {
                return false;
            }
            sao.passiveOverlapObj.updateBoxRect();
            return sao.passiveOverlapObj.checkOverlap(rootRect);
        }
        /// <summary>
        /// Damage test used in HURT: like the trigger test, but it checks bEnable instead of
        /// CheckCanHitTarget and overlaps hurtRect.
        /// </summary>
        public  bool fnObjFilterNoCheckRoot(Talribex.SideScroller.StageObj so)
        {
            if (so.bEnable == false)
            {
                return false;
            }
            StageActObj sao = so as StageActObj;
            if (sao == null)
            {
                return false;
            }

            if (sao.unitAttr.bDead)
            {
                return false;
            }
            sao.passiveOverlapObj.updateBoxRect();
            return sao.passiveOverlapObj.checkOverlap(hurtRect);
        }
        void workFall(float timePass)
        {
            // Gravity is 20 units/s², capped at a fall speed of 30. From rest, speedY is -10 after
            // 0.5 s and reaches the cap after 1.5 s.
            speedY -= 20 * timePass;
            if (speedY < -30.0f)
                speedY = -30.0f;
            
            curPos.shift(moveSpeedX * timePass, speedY * timePass);
            effectInfoFall.setPosition(curPos);


            // Testing the segment from last frame's position to this one catches ground that a
            // fast step would otherwise pass through between frames.
            Line l2 = new Line(curPos, prePos);
            Point pos = new Point();
            if (Game.theOne.curStage.physicMan.checkGroundPlatform(l2, ref pos) != null)
            {
                mode = MODE.HIDE;
                effectInfoFall.release();
                effectInfoHide = EffectMan.AddEffectInternal(preloadEffectInfoHide);
                effectInfoHide.setPosition(curPos);

                // The trigger area's size comes from the hide effect's collider, not from code.
                BoxCollider2D box = effectInfoHide.goEffect.GetComponent<BoxCollider2D>();
                rootRect = new Rect(box);
            }

            // This is updated after the test so the next frame's segment starts where this one
            // ended.
            prePos = curPos;
        }
        void workHide(float timePass)
        {
            StageObj so = Game.theOne.curStage.getObj(Hero.vMonsterID, fnObjFilterCheckRoot) as StageObj;
            if (so != null)
            {
                effectInfoHide.release();
                
                // 敌人受创
                preloadEffectInfoHurt.setPosition(curPos);
                effectInfoHurt = EffectMan.AddEffectInternal(preloadEffectInfoHurt);
                
                BoxCollider2D box = effectInfoHurt.goEffect.GetComponent<BoxCollider2D>();
                hurtRect = new Rect(box);
                hurtClock.restart();

                mode = MODE.HURT;
            }
            else
            {
                // Lifetime ticks only while no target is found, so a sprung trap never expires
                // here.
                lifeClock.work(timePass);
                if (lifeClock.bEnd)
                {
                    mode = MODE.END;
                    effectInfoHide.release();
                }
            }
        }
        void workHurt(float timePass)
        {
            hurtClock.work(timePass);
            if (hurtClock.bEndNow)
            {
                StageActObj target = Game.theOne.curStage.getObj(Hero.vMonsterID, fnObjFilterNoCheckRoot) as StageActObj;
                if (target != null)
                {
                    bool bStun = false;
                    // hitDmg is passed both as the overlap damage and as the hurt-gate damage.
                    int actualDmg = hitDmg, defDmg = hitDmg;
                    target.onOverlapDamageAI_Arrow(hitDmg, actualDmg, false, new AE_Overlap(), target, Talribex.ActSystem.AE_Overlap.HURT.NORMAL_BACK, ref bStun);
                    target._doHurtAct_HurtGateAI(hero, 0, defDmg, new Point(), false, Talribex.ActSystem.AE_Overlap.HURT.NORMAL_BACK);

                    // With lowHP 100, a target left at 80 HP is set to 0 and switched to the "死亡"
                    // AI.
                    if (target.unitAttr.HP.cur <= lowHP)
                    {
                        target.unitAttr.HP.cur = 0;
                        target.startAI("死亡");
                    }
                }

            }
            // Leaving HURT waits for the hurt effect to finish, whether or not a target was hit.
            if (effectInfoHurt.bEnd)
            {
                mode = MODE.END;
            }
        }
        public override void work(float timePass)
        {
            switch (mode)
            {
                case MODE.FALL:
                    {
                        workFall(timePass);
                    }
                    break;
                case MODE.HIDE:
                    {
                        workHide(timePass);
                    }
                    break;
                case MODE.HURT:
                    {
                        workHurt(timePass);
                    }
                    break;
            }
        }
        /// <summary>
        /// Releases whichever effects exist; the hurt effect fades out rather than being cut off.
        /// </summary>
        public override void release()
        {
            if (effectInfoFall != null)
            {
                effectInfoFall.release();
            }
            if (effectInfoHide != null)
            {
                effectInfoHide.release();
            }
            if (effectInfoHurt != null)
            {
                effectInfoHurt.beginFade();
            }
        }
    }
}
