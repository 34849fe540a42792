/*
 * Spawns a sting projectile that flies sideways, lands, stays on the ground for a set time and
 * then bursts. init places it, attaches a looping sting effect and wires that effect's DamageCom
 * to fnOnHitTarget. preWork pushes it sideways only while it is in AIR, and afterWork keeps the
 * effect on the object until it lands, then runs lifeClock in GROUND. Either a hit or the clock
 * sets bNeedDelete, and afterWork then fades the sting and plays the explosion at the current
 * position. Both effect templates are static, built by the first init and shared by every later
 * instance.
 */
using UnityEngine;

using Talribex;
using Talribex.ActSystem;
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.Effect;
using Talribex.Time;

namespace Night
{
    public class GroundSting :StageObj
    {
        enum MODE { AIR, GROUND, };

        /// <summary>
        /// Ground lifetime. Its max is replaced by groundTime in init, and it only advances in
        /// GROUND mode, so time spent flying does not count. Example: groundTime 1.5 makes the
        /// sting burst after 1.5 seconds of timePass on the ground.
        /// </summary>
        Clock lifeClock = new Clock(1);
        MODE mode;

        float speedX = 20;

        /// <summary>
        /// Shared templates, null until the first init creates both together. Each instance gets
        /// its own copy through EffectMan.AddEffectInternal.
        /// </summary>
        static EffectInfo preloadStingEffectInfo = null;
        static EffectInfo preloadExplodeEffectInfo = null;

        EffectInfo stingEffectInfo = null;

        public GroundSting()
        {
            bFarDelete = true;

            defZ = -4;

            this.mRecordMode = RecordMode.BLUE;

            this.targetCollideBit = ActCollideSystem.H_BIT;

            this.bNoWriteEditor = true;

            this.bFaceRight = true;

            aniObj.show(true);

        }

        public void init(int _hitDamage, int _atkDamageGate, float groundTime, float _speedX,  Point fromPos)
        {
            setPos(fromPos);
            
            lifeClock.setMax(groundTime);
            lifeClock.restart();

            // The object's own animation is hidden; the visible sting and its hit box come from
            // the effect.
            aniObj.show(false);


            if (preloadStingEffectInfo == null)
            {
                preloadStingEffectInfo = new EffectInfo();
                preloadStingEffectInfo.effectPathName = "Obj/GroundSting";
                preloadStingEffectInfo.maxEmitTime = 99999;
                preloadStingEffectInfo.maxLeftTime = 0.1f;
                preloadStingEffectInfo.preCreateFreeGameObject();

                preloadExplodeEffectInfo = new EffectInfo();
                preloadExplodeEffectInfo.effectPathName = "Obj/GroundSting_explode";
                preloadExplodeEffectInfo.maxEmitTime = 0.5f;
                preloadExplodeEffectInfo.maxLeftTime = 0.1f;
                preloadExplodeEffectInfo.preCreateFreeGameObject();
            }

            // The shared template's position is set before copying so the new effect starts at
            // fromPos.
            preloadStingEffectInfo.setPosition(fromPos);
            stingEffectInfo = EffectMan.AddEffectInternal(preloadStingEffectInfo);
            if (stingEffectInfo != null)
            {
                stingEffectInfo.bAutoRelease = true;
            }

            DamageCom damageCom = stingEffectInfo.goEffect.GetComponentInChildren<DamageCom>();
            if (damageCom != null)
            {
                damageCom.damage = _hitDamage;
                damageCom.hurtGate = _atkDamageGate;           

                // Hits reported by the effect's DamageCom are routed to fnOnHitTarget, which ends
                // the sting.
                damageCom.fnCheckHitTarget = fnOnHitTarget;
            }

            this.speedX = _speedX;

            // Initial upward push, so the sting arcs before it lands.
            addForceY(10);
        }

        /// <summary>
        /// Called on a hit. It marks the sting for deletion and, when the target is the Hero, turns
        /// off its bRefreshDoubleJump flag; it always returns true.
        /// </summary>
        public bool fnOnHitTarget(StageActObj targetSO)
        {
            bNeedDelete = true;
            if (targetSO is Hero)
            {
                ((Hero)targetSO).signTable.bRefreshDoubleJump = false;
            }
            return true;
        }

        public override void preWork(StageInfo info)
        {
            base.preWork(info);

            // Sideways motion is applied only while airborne. speedX goes to addExtShift on each
            // preWork, to the right when bFaceRight is set and to the left otherwise.
            switch (mode)
            {
                case MODE.AIR:    

                    if (bFaceRight)
                    {
                        addExtShift(speedX, 0);
                    }
                    else
                    {
                        addExtShift(-speedX, 0);
                    }

                    break;

            }
        }

        public override void release()
        {
            base.release();

            // Fading and clearing the reference ties the effect's end to this object's release.
            if (stingEffectInfo != null)
            {
                stingEffectInfo.beginFade();
                stingEffectInfo = null;
            }
        }

        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);

            switch (mode)
            {
                case MODE.AIR:

                    if (stingEffectInfo != null)
                    {
                        stingEffectInfo.setPosition(pos);
                    }

                    // Landing switches to GROUND for good; nothing switches the mode back.
                    if (bOnGroundOrObj)
                    {
                        mode = MODE.GROUND;
                    }
                    break;

                case MODE.GROUND:

                    lifeClock.work(info.timeInfo.timePass);
                    if (lifeClock.bEnd)
                    {
                        bNeedDelete = true;
                    }

                    break;
            }

            // Both ways of ending, a hit through fnOnHitTarget or the ground clock, arrive here.
            // The sting fades, and an explosion is copied at the current position and set to
            // release itself.
            if (bNeedDelete)
            {
                stingEffectInfo.beginFade();

                preloadExplodeEffectInfo.setPosition(pos);
                EffectInfo effectInfo = EffectMan.AddEffectInternal(preloadExplodeEffectInfo);
                effectInfo.bAutoRelease = true;
            }    
        }
    }
}
