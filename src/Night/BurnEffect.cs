/*
 * Fire damage-over-time debuff: each tick applies the latest tick damage, reduced by fire
 * resistance. Its particle is hidden on creation and on each restart. It is shown again only after
 * the short clear time runs out in work, by which point base.work has already moved the visual to
 * the target's center.
 */
using Talribex.Effect;
using Talribex.Time;

namespace Night
{
    public class BurnEffect : BuffEffect
    {
        /// <summary>
        /// At 0.001 seconds, any non-zero frame time uses up this delay in the first work call.
        /// </summary>
        const float MAX_CLEAR_TIME = 0.001f;
        static EffectInfo preloadEffectInfo;

        int dmg = 1;
        Clock tick;
        float clearTime = MAX_CLEAR_TIME;

        public BurnEffect( StageObj targetObj )
        {
            if ( preloadEffectInfo == null )
            {
                preloadEffectInfo = new EffectInfo();
                preloadEffectInfo.effectPathName = "Character/Hero/role_vfx/skill/fire_debuff";
                preloadEffectInfo.maxEmitTime = 9999999.0f;
                preloadEffectInfo.maxLeftTime = 0.5f;
                preloadEffectInfo.preCreateFreeGameObject();
            }

            tick = new Clock( FormulaTable.theOne.fireTickTime );
            _init( targetObj, FormulaTable.theOne.fireTotalTime, preloadEffectInfo, true );
            enableParticle( false );
        }
        public override void restart()
        {
            base.restart();
            clearTime = MAX_CLEAR_TIME;
            enableParticle( false );
        }
        /// <summary>
        /// Replaces the tick damage outright, so a weaker new burn lowers it.
        /// </summary>
        public void applyDmg( int newDmg )
        {
            dmg = newDmg;
        }

        public override void work( StageObj targetObj, float timePass )
        {
            base.work( targetObj, timePass );

            if ( clearTime > 0 )
            {
                clearTime -= timePass;
                if ( clearTime <= 0 )
                {
                    enableParticle( true );
                }
            }

            tick.work( timePass );
            if ( tick.bEnd )
            {
                int d = ItemSpell.calcElementResistInt( (StageActObj)targetObj, dmg, ItemNight.ELEMENT.FIRE );
                doDamage( d, targetObj );
                // Unlike bleed, a reapplied burn does not force an early tick; damage lands only
                // when the tick timer runs out.
                tick.restart();
            }
        }
    }
}
