/*
 * Base for timed buffs and debuffs attached to one stage object. A subclass constructor calls
 * _init with its lifetime and an optional shared preload visual. The owner then calls work each
 * frame: it advances the life timer, keeps the visual on the target's center, and removes the
 * effect once bEnd is true. Negative effects on a hero advance at the hero's negative-buff time
 * rate. release ends the timer and fades the visual.
 */
using Talribex.Effect;
using Talribex.Time;
using Talribex.SideScroller;
using Talribex.AI;

namespace Night
{
    //buff/debuff
    public abstract class BuffEffect
    {
        /// <summary>
        /// Holds the effect's recycleCounter at creation. work drops its reference once the
        /// effect's counter has changed, so it stops moving a recycled effect.
        /// </summary>
        private int effectRecycleCounter = -1;
        Clock clock;
        public bool bEnd 
        { 
            get{ return clock.bEnd; } 
        }
        EffectInfo effectInfo;
        bool bNegativeEffect;
        StageObj targetObj;

        protected void _init( StageObj _targetObj, float lifeTime, EffectInfo preloadEffectInfo, bool bNegative )
        {
            clock = new Clock( lifeTime );
            bNegativeEffect = bNegative;
            targetObj = _targetObj;

            // Without a preload, effectInfo stays null and only the timer is used.
            if ( preloadEffectInfo != null )
            {
                // The shared preload is placed at the target first, so the added effect starts
                // there.
                preloadEffectInfo.setPosition( targetObj.pos );
                effectInfo = EffectMan.AddEffectInternal( preloadEffectInfo );
                effectRecycleCounter = effectInfo.recycleCounter;
            }
        }

        public void enableParticle( bool b )
        {
            effectInfo.goEffect.SetActive( b );
        }

        public virtual void restart()
        {
            clock.restart();
            if ( effectInfo != null && targetObj != null )
            {
                effectInfo.setPosition( targetObj.centerPos );
            }
        }
        /// <summary>
        /// Changes the timer length as well as restarting it; unlike restart(), it does not move
        /// the visual.
        /// </summary>
        public virtual void restart( float time )
        {
            clock.set( time );
            clock.restart();
        }

        /// <summary>
        /// Subtracts HP. If the target dies and is a hero, HP goes back to 1 when Hero.bNoHeroDeath
        /// is set; otherwise the hero tries a revive, and only if still dead plays the death act. A
        /// dead target also ends this effect. onBuffDamage is reported in every case.
        /// </summary>
        protected void doDamage( int dmg, StageObj targetObj )
        {
            targetObj.unitAttr.HP.add( -dmg );
            if ( targetObj.unitAttr.bDead )
            {
                if ( targetObj is Hero )
                {
                    Hero hero = targetObj as Hero;
                    if ( Hero.bNoHeroDeath )
                    {
                        targetObj.unitAttr.HP.cur = 1;
                    }
                    if ( hero.isDead() )
                    {
                        hero.tryDeathRevine();
                    }
                    if ( hero.isDead() )
                    {
                        hero.doDeathAct( true );
                    }
                }
                release();
            }
            targetObj.onBuffDamage( dmg, true );
        }

        public virtual void work( StageObj targetObj, float timePass )
        {
            if ( targetObj is Hero )
            {
                if ( bNegativeEffect )
                {
                    Hero hero = targetObj as Hero;
                    // For example, a rate of 0.5 makes a 10-second debuff last 20 seconds on the
                    // hero.
                    timePass *= hero.getNegativeBuffTimeRate();
                }
            }


            clock.work( timePass );
            if ( effectInfo != null )
            {
                effectInfo.setPosition( targetObj.centerPos );

                if(effectRecycleCounter != effectInfo.recycleCounter)
                {
                    effectInfo = null;
                }
            }
        }

        public virtual void release()
        {
            // Ending the clock makes the manager drop this effect the next time it checks bEnd.
            clock.setEnd();
            if ( effectInfo != null )
            {
                effectInfo.beginFade();
                effectInfo = null;
            }
        }
    }
}
