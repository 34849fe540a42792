/*
 * A wall of ice spikes, run by ExtObjMan, that can hit the hero once during a short timed window.
 * The constructor registers the wall, copies the shared spike effect (optionally flipped) and
 * wraps every child of the effect's HurtBox node in a HurtBoxTime. work adds the elapsed time and,
 * until the hero has been hit, tests each box against the hero's rect. The first overlap applies
 * the root DamageCom and stops further checks. The object ends when its effect ends.
 */
using UnityEngine;
using Talribex;
using Talribex.ActSystem;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Physic;
using Rect = Talribex.Geometry.Rect;

namespace Night
{ 
    public class IceSpikeList : ExtObj
    {
        static EffectInfo preloadEffectInfo = null;
        EffectInfo effectInfo;
        float curTime = 0;
        HurtBoxTime[] vHurtBoxTime;

        bool bHurtHero = false;
        Hero hero;

        public IceSpikeList(Point initPos, bool bFlip)
        {
            ExtObjMan.theOne.add(this);

            if (preloadEffectInfo == null)
            {
                preloadEffectInfo = new EffectInfo();
                preloadEffectInfo.effectPathName = "Effect/Enemies/Princess/Princess_Ice Spike Wall_Back";
                preloadEffectInfo.maxEmitTime = 99999;
                preloadEffectInfo.maxLeftTime = 3;
                preloadEffectInfo.localZ = -2;
                preloadEffectInfo.preCreateFreeGameObject();
            }

            // bFlip true leaves the template unflipped and false flips it vertically. The setting
            // stays on the shared template until the next construction.
            preloadEffectInfo.flip = bFlip ? EffectInfo.FLIP.NONE : EffectInfo.FLIP.VERTICAL;

            effectInfo = EffectMan.AddEffectInternal(preloadEffectInfo);
            effectInfo.setPosition(initPos);

            effectInfo.goEffect.GetComponentsInChildren<BoxCollider2D>();

            GameObject[] arryGO = UnityUtility.getChildGO(UnityUtility.findChildR(effectInfo.goEffect, "HurtBox"));

            vHurtBoxTime = new HurtBoxTime[arryGO.Length];
            for (int i = 0; i < vHurtBoxTime.Length; i++)
            {
                vHurtBoxTime[i] = new HurtBoxTime(arryGO[i]);
            }

            hero = Game.theOne.curStage.getMainObj() as Hero;
        }

        public override bool isEnd()
        {
            return effectInfo.bEnd;
        }

        public override void work(float timePass)
        {
            curTime += timePass;

            // Only one hit per spike wall; after that, work just advances curTime.
            if (bHurtHero)
            {
                return;
            }

            for (int i = 0; i < vHurtBoxTime.Length; i++)
            {
                if (vHurtBoxTime[i].checkOverlap(hero.rect, curTime))
                {
                    // The damage values live on the effect's root DamageCom, which applies the hit
                    // to the hero.
                    DamageCom damageCom = effectInfo.goEffect.GetComponent<DamageCom>();
                    if (damageCom != null)
                    {
                        damageCom.applyHit(hero);
                    }

                    bHurtHero = true;

                    return;
                }
            }           
        }

        public override void release()
        {
        }

        public class HurtBoxTime
        {
            float beginTime = 0.1f;
            float endTime = 0.25f;

            Rect rect;

            public HurtBoxTime(GameObject goBox)
            {
                BoxCollider2D box = goBox.GetComponent<BoxCollider2D>();
                // The rectangle is computed once here, so it reflects where the box was at
                // construction.
                rect.calcFromBox(box);
            }

            public bool checkOverlap(Rect targetRect, float curTime)
            {
                // A box can hit only while curTime, seconds since construction, is between 0.1 and
                // 0.25 inclusive.
                if (curTime >= beginTime && curTime <= endTime)
                {
                    if (rect.isOverlap(targetRect))
                    {
                        return true;
                    }
                }

                return false;
            }
        }
    }
}
