/*
 * Spawns one ice-wall effect at a point and, for a short time, tests that effect's box colliders
 * against the hero's rectangle, so the wall can strike the hero at most once. The constructor
 * registers the object with ExtObjMan.theOne, builds a shared effect template on first use, starts
 * an effect from it and collects the effect's child BoxCollider2D components. work then advances a
 * timer and chooses one of two damage paths by elapsed time. isEnd reports the effect's end, and
 * release starts its fade.
 */
using UnityEngine;
using Talribex;
using Talribex.Geometry;
using Talribex.ActSystem;
using Talribex.Time;

using Talribex.Effect;
using Rect = Talribex.Geometry.Rect;


namespace Night
{
    public class IceWall : ExtObj
    {
        /// <summary>
        /// Shared by every IceWall. The first constructor fills it and pre-creates it once, and
        /// later walls reuse it as their template.
        /// </summary>
        static EffectInfo preloadEffectInfo;
        EffectInfo effectInfo;
        
        /// <summary>
        /// These two values bound a window on curTime. Before 0.1 nothing happens, from 0.1 to 0.25
        /// a hit goes through the effect's DamageCom, and past 0.25 the fixed ice damage path in
        /// work is used.
        /// </summary>
        float freezeTimeBegin = 0.1f;
        float freezeTimeEnd = 0.25f;

        BoxCollider2D[] vBox2D;
        float curTime;

        bool bHitHero;
        Hero hero;

        public IceWall( Point initPos, bool bFlip, Hero _hero)
        {
            hero = _hero;
            Rect r;
            r.left = initPos.x - 3;
            r.right = initPos.x + 3;
            r.top = initPos.y + 7;
            r.bottom = initPos.y;
            
            ExtObjMan.theOne.add(this);

            if (preloadEffectInfo == null)
            {
                preloadEffectInfo = new Talribex.Effect.EffectInfo();
                preloadEffectInfo.effectPathName = "Effect/Enemies/Princess/Princess_Shield_Right";
                preloadEffectInfo.maxEmitTime = 0.5f;
                preloadEffectInfo.maxLeftTime = 2.0f;
                preloadEffectInfo.localZ = -2.0f;
                preloadEffectInfo.preCreateFreeGameObject();
            }

            // The flip is written on the shared template right before the template is passed to
            // AddEffectInternal, so that call sees this wall's own bFlip.
            preloadEffectInfo.flip = bFlip ? Talribex.Effect.EffectInfo.FLIP.LEFT : Talribex.Effect.EffectInfo.FLIP.RIGHT;

            effectInfo = EffectMan.AddEffectInternal(preloadEffectInfo);
            effectInfo.setPosition(initPos);

            // If the effect has no BoxCollider2D children, this array is empty and isHitHero never
            // returns true.
            vBox2D = effectInfo.goEffect.GetComponentsInChildren<BoxCollider2D>();
        }

        

        public override bool isEnd()
        {
            return effectInfo.bEnd;
        }

        private bool isHitHero()
        { 
            for( int i = 0; i < vBox2D.Length; ++i)
            {
                Rect r = new Rect(vBox2D[i]);
                if ( r.isOverlap(hero.rect))
                {
                    return true;
                }
            }
            return false;
        }

        public override void work(float timePass)
        {
            // Both hit branches set bHitHero, so after the first hit every later call returns here
            // and the wall hurts the hero at most once.
            if( bHitHero)
            {
                return;
            }

            curTime += timePass;
            if( curTime >= freezeTimeBegin && curTime <= freezeTimeEnd)
            {
                if ( isHitHero())
                { 
                    DamageCom damageCom = effectInfo.goEffect.GetComponent<DamageCom>();
                    if ( damageCom != null)
                    {
                        damageCom.applyHit(hero);
                    }
                    bHitHero = true;
                    hero.addIceSlow();
                }                
            }
            else if ( curTime > freezeTimeBegin)
            {
               
                // Reached only once curTime is past freezeTimeEnd. The base 30 damage goes through
                // getResistDmg for ICE, and the result is taken from HP. With bNoHeroDeath set, HP
                // that falls to 0 or below is refilled before the damage number and hurt act are
                // shown.
                if (isHitHero())
                {
                    int dmg = 30;
                    dmg = hero.getResistDmg(dmg, ItemNight.ELEMENT.ICE);
                    hero.unitAttr.HP.add(-dmg);
                    if (Hero.bNoHeroDeath && hero.unitAttr.HP.cur <= 0)
                    {
                        hero.unitAttr.HP.full();
                    }
                    hero.showDamageInfo(dmg);
                    hero.startActHurt(10, 0, true, AE_Overlap.HURT.NORMAL_BACK , null, 1);
                    bHitHero = true;
                    hero.addIceSlow();
                }
                
            }
        }

        public override void release()
        {
            effectInfo.beginFade();
        }

    }
}
