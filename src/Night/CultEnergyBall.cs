/*
 * Effect-based projectiles and hazards run by ExtObjMan; each registers itself there on
 * construction. TrackBall moves its effect toward a StageObj each work call and tests the effect's
 * BoxCollider2D against the target's rect. The subclass decides in onHitTarget whether a hit ends
 * the ball, and the ball also ends when its life clock runs out. TrackEnergyBall chases the hero
 * and explodes unless he is dodging, while EnchantBall flies to a SnakeMan and enchants it.
 * OneHitArea shows an effect after a delay and records at most one undodged overlap with the hero
 * within a time window.
 */
using Talribex.ActSystem;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.Time;
using UnityEngine;

namespace Night
{
    public abstract class TrackBall : ExtObj
    {
        EffectInfo trackPreloadEffectInfo;
        EffectInfo explodePreloadInfo;
        EffectInfo trackEffectInfo;
        BoxCollider2D box2d;
        public abstract bool onHitTarget();
        float speed;
        protected Point curPos;
        StageObj targetObj;
        bool bEnd;
        /// <summary>
        /// The 7 s default is replaced by the lifeTime passed to _init.
        /// </summary>
        Clock lifeClock =new Clock(7);
        /// <summary>
        /// Registration happens here, before the subclass constructor runs, so the subclass must
        /// call _init to give the ball its effect and target.
        /// </summary>
        public TrackBall()
        {
            ExtObjMan.theOne.add(this);
        }
        protected void _init(StageObj _targetObj, Point initPos, float _speed, float lifeTime,EffectInfo _trackPreloadEffectInfo,EffectInfo _explodePreloadInfo)
        {
            trackPreloadEffectInfo = _trackPreloadEffectInfo;
            explodePreloadInfo = _explodePreloadInfo;
            lifeClock.setMax(lifeTime);
            targetObj = _targetObj;
            speed = _speed;
            curPos = initPos;
            trackEffectInfo = EffectMan.AddEffectInternal(trackPreloadEffectInfo);
            trackEffectInfo.setPosition(curPos);
            // The hit box is read from the spawned effect object, so its size is whatever the
            // track effect prefab defines.
            box2d = trackEffectInfo.goEffect.GetComponent<BoxCollider2D>();
        }
        public override bool isEnd()
        {
            return bEnd;
        }
        public override void work(float timePass)
        {
            lifeClock.work(timePass);
            // On timeout the trail fades over 0.5 s and no explosion is spawned.
            if (lifeClock.bEndNow)
            {
                trackEffectInfo.beginFade(0.5f);
                trackEffectInfo = null;
                bEnd = true;

                return;
            }
            // Moves speed × timePass toward the target's current centre, re-aimed on every call;
            // at speed 7 and a timePass of 0.02 that is 0.14 units.
            curPos.moveTo(targetObj.centerPos, speed * timePass);
            trackEffectInfo.setPosition(curPos);
            Talribex.Geometry.Rect rect = new Talribex.Geometry.Rect(box2d);
            if (rect.isOverlap(targetObj.rect) )
            {
                // If onHitTarget returns false, the ball keeps flying and can still hit on a later
                // frame while the overlap lasts.
                if (onHitTarget())
                {
                    trackEffectInfo.beginFade(0.5f);
                    trackEffectInfo = null;
                    bEnd = true;
                    if (explodePreloadInfo != null)
                    {
                        // The explosion reuses the shared preload info, moved to the hit point
                        // before it is spawned.
                        explodePreloadInfo.setPosition(curPos);
                        EffectMan.AddEffectInternal(explodePreloadInfo);
                    }

                }
            }
        }
        public override void release()
        {
            if (trackEffectInfo != null)
            {
                trackEffectInfo.beginFade(0.5f);
                trackEffectInfo = null;
            }

        }
    }
    public class TrackEnergyBall : TrackBall
    {
        /// <summary>
        /// Static, so all TrackEnergyBalls share one preloaded track effect and one explosion; the
        /// first constructor builds both.
        /// </summary>
        public static EffectInfo trackPreloadEffectInfo;

        public static EffectInfo explodePreloadInfo;
        Hero hero;
        public TrackEnergyBall(Hero _hero, Point initPos, float _speed,float lifeTime)
        {
            hero = _hero;
            if (trackPreloadEffectInfo == null)
            {
                trackPreloadEffectInfo = new EffectInfo();
                trackPreloadEffectInfo.effectPathName = "Effect/Enemies/CultMage/Track";
                trackPreloadEffectInfo.maxEmitTime = 99999;
                trackPreloadEffectInfo.maxLeftTime = 0.1f;
                trackPreloadEffectInfo.preCreateFreeGameObject();

                explodePreloadInfo = new EffectInfo();
                explodePreloadInfo.effectPathName = "Effect/Enemies/CultMage/Track_Explosion";
                explodePreloadInfo.maxEmitTime = 2;
                explodePreloadInfo.maxLeftTime = 2;
                explodePreloadInfo.preCreateFreeGameObject();
            }
            _init(hero, initPos, _speed, lifeTime, trackPreloadEffectInfo, explodePreloadInfo);
        }
        /// <summary>
        /// A dodging hero lets the ball pass through without ending it.
        /// </summary>
        public override bool onHitTarget()
        {
            if (!hero.actSys.isDodge())
            {
                return true;
            }
            return false;
        }
    }

    public class EnchantBall : TrackBall
    {
        public static EffectInfo trackPreloadEffectInfo;
        SnakeMan snakeMan;
        public EnchantBall(SnakeMan _snakeMan, Point initPos, float _speed, float lifeTime)
        {
            snakeMan = _snakeMan;
            if (trackPreloadEffectInfo == null)
            {
                trackPreloadEffectInfo = new EffectInfo();
                trackPreloadEffectInfo.effectPathName = "Effect/Enemies/CultMage/Enforcementball";
                trackPreloadEffectInfo.maxEmitTime = 99999;
                trackPreloadEffectInfo.maxLeftTime = 0.1f;
                trackPreloadEffectInfo.preCreateFreeGameObject();
            }
            // Passes null for the explosion, so an enchant ball ends without one.
            _init(snakeMan, initPos, _speed, lifeTime, trackPreloadEffectInfo, null);
        }
        /// <summary>
        /// Always ends the ball after calling enchant on its SnakeMan.
        /// </summary>
        public override bool onHitTarget()
        {
            snakeMan.enchant();
            return true;
        }
    }
    public class OneHitArea : ExtObj
    {
        float beginHurtTime;
        float endhurtTime;
        bool bAlreadyHit = false;
        EffectInfo preloadInfo;
        public EffectInfo effectInfo;
        /// <summary>
        /// Delay before the effect appears; its length is set from delayTime.
        /// </summary>
        Clock delayClock = new Clock(1);
        /// <summary>
        /// Runs from construction; isEnd turns true once its 2 s have passed.
        /// </summary>
        Clock endClock = new Clock(2);
        Talribex.Geometry.Rect hurtRect;
        Point initPos;
        Hero hero;
        public OneHitArea(Hero _hero,Point _initPos, float delayTime, float _beginHurtTime, float _endhurtTime, float endTime, EffectInfo preloadEffectInfo)
        {
            delayClock.setMax(delayTime);
            initPos = _initPos;
            hero = _hero;
            ExtObjMan.theOne.add(this);
            beginHurtTime = _beginHurtTime;
            endhurtTime = _endhurtTime;
            preloadInfo = preloadEffectInfo;
        }
        public override bool isEnd()
        {
            return endClock.bEnd;
        }
        public override void work(float timePass)
        {
            endClock.work(timePass);
            delayClock.work(timePass);
            if (delayClock.bEndNow)
            {
                effectInfo = EffectMan.AddEffectInternal(preloadInfo);
                effectInfo.setPosition(initPos);
                BoxCollider2D collider2d = effectInfo.goEffect.GetComponentInChildren<BoxCollider2D>();
                hurtRect = new Talribex.Geometry.Rect(collider2d);
                
            }
            if (bAlreadyHit)
            {
                return;
            }
            // Time since the effect appeared. Example from CultMage: with a delay of 0.3 and a
            // window of 0.3–0.85, the hero is tested between 0.6 and 1.15 s after construction.
            // Before the delay passes, counter is negative and the test is skipped.
            float counter = endClock.cur - delayClock.max;
            if (counter >= beginHurtTime && counter <= endhurtTime)
            {
                if (hurtRect.isOverlap(hero.rect))
                {
                    if (hero.actSys.isDodge() == false)
                    {
                        // Set only once, so later overlaps within the window are no longer
                        // checked.
                        bAlreadyHit = true;
                    }
                }
            }
        }
        public override void release()
        {
            if (effectInfo != null)
            {
                effectInfo.beginFade(0.5f);
                effectInfo = null;

            }
        }
    }
}
