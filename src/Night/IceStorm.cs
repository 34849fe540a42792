/*
 * Plays a frost tornado effect at a point and hurts the stage's main hero on contact during part
 * of its life. The constructor registers with the object manager, builds the shared effect
 * template once and caches the effect's collider. Each work call ages the object and, between 1.2
 * and 4.2 seconds, pushes and slows an overlapping hero at most once per hurt-clock cycle.
 */
using UnityEngine;
using Talribex;
using Talribex.ActSystem;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Physic;
using Talribex.Time;
using Rect = Talribex.Geometry.Rect;

namespace Night
{ 
    public class IceStorm : ExtObj
    {
        /// <summary>
        /// Built by the first instance and reused as the template for all later ones.
        /// </summary>
        static EffectInfo preloadEffectInfo = null;
        EffectInfo effectInfo;
        float curTime = 0;
        BoxCollider2D hurtBox;
        Hero hero;
        Clock hurtClock = new Clock(0.2f);

        float hurtTimeBegin = 1.2f;
        float hurtTimeEnd = 4.2f;

        public IceStorm(Point initPos)
        {
            ExtObjMan.theOne.add(this);

            if (preloadEffectInfo == null)
            {
                preloadEffectInfo = new EffectInfo();
                preloadEffectInfo.effectPathName = "Effect/Enemies/Princess/Princess_FrostTornado";
                preloadEffectInfo.maxEmitTime = 5;
                preloadEffectInfo.maxLeftTime = 3;
                preloadEffectInfo.localZ = -2;
                preloadEffectInfo.preCreateFreeGameObject();
            }           

            effectInfo = EffectMan.AddEffectInternal(preloadEffectInfo);
            effectInfo.setPosition(initPos);

            hurtBox = effectInfo.goEffect.GetComponentInChildren<BoxCollider2D>();

            hero = Game.theOne.curStage.getMainObj() as Hero;

            // Starts the cooldown expired so the first overlap in the window hurts at once.
            hurtClock.setEnd();
        }

        public override bool isEnd()
        {
            return effectInfo.bEnd;
        }

        public override void work(float timePass)
        {
            curTime += timePass;
            hurtClock.work(timePass);
            if (!hurtClock.bEnd)
            {
                return;
            }

            if (curTime < hurtTimeBegin) return;
            if (curTime > hurtTimeEnd) return;

            Rect rect = new Rect(hurtBox);
            if (rect.isOverlap(hero.rect))
            {
                // Restarting delays the next hit by 0.2 seconds; a hit at 1.3 blocks further hits
                // until about 1.5.
                hurtClock.restart();

                hero.addForceY(10);
                hero.addIceSlow();

                return;
            }
        }      

        public override void release ()
        {
        }
    }
}
