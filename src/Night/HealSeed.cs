/*
 * A healing seed that is thrown in an arc, falls to the ground and heals the hero on contact. init
 * sets the heal amount, position, sideways speed and upward push, and attaches a carried effect
 * copied from a shared template. preWork shifts it sideways while in AIR. afterWork first checks
 * for contact with the hero, then the 4 second lifetime, then keeps the effect on the seed until
 * it lands. Contact plays an explosion and adds HP; expiry only deletes the seed.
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
    public class HealSeed : StageObj
    {
        public enum MODE { AIR, GROUND, };

        /// <summary>
        /// Total lifetime of 4 seconds, counted on every afterWork whatever the mode. init does not
        /// change it.
        /// </summary>
        Clock lifeClock = new Clock(4);
        MODE mode;

        float speedX = 20;

        /// <summary>
        /// Shared templates, null until the first init builds both; every seed copies them.
        /// </summary>
        static EffectInfo preloadStingEffectInfo = null;
        static EffectInfo preloadExplodeEffectInfo = null;

        EffectInfo stingEffectInfo = null;

        Hero hero;
        int heal;
        
        public HealSeed()
        {
            bFarDelete = true;

            defZ = -4;

            softBlock = PhysicObj.SOFT_BLOCK.NO;
            this.mRecordMode = RecordMode.BLUE;

            this.targetCollideBit = ActCollideSystem.H_BIT;

            this.bNoWriteEditor = true;

            this.bFaceRight = true;

            aniObj.show(true);

        }

        /// <summary>
        /// _forceY is the upward push given once; _speedX is the sideways shift applied on each
        /// preWork while airborne.
        /// </summary>
        public void init(int _heal,  Point fromPos, float _speedX, float _forceY)
        {
            heal = _heal;
            setPos(fromPos);

            aniObj.show(false);

            // The stage's main object is cached as the hero; afterWork reads its rect every frame.
            hero = Game.theOne.curStage.getMainObj() as Hero;


            if (preloadStingEffectInfo == null)
            {
                preloadStingEffectInfo = new EffectInfo();
                preloadStingEffectInfo.effectPathName = "Obj/BloodBomb_healstone";
                preloadStingEffectInfo.maxEmitTime = 99999;
                preloadStingEffectInfo.maxLeftTime = 0.1f;
                preloadStingEffectInfo.preCreateFreeGameObject();

                preloadExplodeEffectInfo = new EffectInfo();
                preloadExplodeEffectInfo.effectPathName = "Obj/BloodBomb_explode";
                preloadExplodeEffectInfo.maxEmitTime = 0.5f;
                preloadExplodeEffectInfo.maxLeftTime = 0.1f;
                preloadExplodeEffectInfo.preCreateFreeGameObject();
            }

            preloadStingEffectInfo.setPosition(fromPos);
            stingEffectInfo = EffectMan.AddEffectInternal(preloadStingEffectInfo);
            if (stingEffectInfo != null)
            {
                stingEffectInfo.bAutoRelease = true;
            }

            this.speedX = _speedX;

            addForceY(_forceY);
        }

        public override void preWork(StageInfo info)
        {
            base.preWork(info);

            switch (mode)
            {
                case MODE.AIR:

                    // Direction follows bFaceRight, which the constructor sets to true.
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

            // The carried effect is released together with the seed.
            stingEffectInfo.release();
        }

        private void doExplode()
        {
            preloadExplodeEffectInfo.setPosition(pos);
            EffectInfo effectInfo = EffectMan.AddEffectInternal(preloadExplodeEffectInfo);           

            stingEffectInfo.beginFade();

            bNeedDelete = true;
        }

        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);

            // Pickup is checked before the lifetime, so a seed touching the hero on its last frame
            // still heals. The explosion and heal effect play even for a dead hero; only the HP
            // gain is skipped.
            if (hero.rect.isOverlap(this.rect))
            {
                preloadExplodeEffectInfo.setPosition(pos);
                EffectInfo effectInfo = EffectMan.AddEffectInternal(preloadExplodeEffectInfo);

                hero.addHealEffect();
                if (!hero.unitAttr.bDead)
                {
                    hero.unitAttr.HP.add(heal);
                }
                
                bNeedDelete = true;
                return;
            }

            lifeClock.work(info.timeInfo.timePass);
            if (lifeClock.bEnd)
            {                
                bNeedDelete = true;
                return;
            }

            switch (mode)
            {
                case MODE.AIR:

                    if (stingEffectInfo != null)
                    {
                        stingEffectInfo.setPosition(pos);
                    }

                    // Once landed, the seed stops moving and the effect no longer follows it. It
                    // waits in GROUND until it is picked up or expires.
                    if (bOnGroundOrObj)
                    {
                        mode = MODE.GROUND;                        
                    }
                    break;

                case MODE.GROUND:

                    break;
            }
        }
    }
}
