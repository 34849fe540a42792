/*
 * Poison debuff with two damage sources: a spell value already reduced by resistance, and an
 * accumulated value that grows with each hit. Each hurt tick deals the larger of the two; the
 * accumulated value is first capped by getMaxAccuDmg and then reduced by resistance. Each decay
 * tick lowers both values by 1, and the effect releases itself once both reach 0. Its own lifetime
 * is effectively endless, so decay, the target's death or vinegar ends it.
 */
using Talribex.Effect;
using Talribex.Time;

namespace Night
{
    public class PoisonEffect :BuffEffect
    {
        static EffectInfo preloadEffectInfo;
        int spellDmg;
        int accuDmg ;
        int extraAccuMaxDmg;
        Clock hurtTick;
        Clock decayTick;

        public PoisonEffect( StageObj targetObj )
        {
            if ( preloadEffectInfo == null )
            {
                preloadEffectInfo = new EffectInfo();
                preloadEffectInfo.effectPathName = "Character/Hero/role_vfx/skill/poison_debuff";
                preloadEffectInfo.maxEmitTime = 9999999.0f;
                preloadEffectInfo.maxLeftTime = 2;
                preloadEffectInfo.preCreateFreeGameObject();
            }

            hurtTick = new Clock( FormulaTable.theOne.poisonTickTime );
            decayTick = new Clock( FormulaTable.theOne.poisonDecayTime );
            _init( targetObj, 9999999.0f, preloadEffectInfo, true );
        }

        public void setSpellDmg( StageObj targetObj, int _dmg )
        {
            spellDmg = _dmg;
            // Resistance is applied here once; work deals spellDmg without reducing it again.
            spellDmg = (int)ItemSpell.calcElementResistFloat( targetObj as StageActObj,spellDmg,ItemNight.ELEMENT.POISON );
        }
        public void incAccuDmg( StageObj targetObj, int poisonAdd, int _extraAccuDmg )
        {
            // Replaced by the latest hit's value, not summed.
            extraAccuMaxDmg = _extraAccuDmg;
            accuDmg += poisonAdd;
        }

        /// <summary>
        /// For a hero, every 10 poison resistance lowers the cap by 1, and negative resistance
        /// counts as 0. For others, only resistance above 50 counts, and the cap is scaled by the
        /// main hero's enchant rate. For example, resist 80, poisonMaxDmg 10, extra 2 and enchant
        /// 1.5 give resRaw 3 and (10 - 3 + 2) * 1.5 = 13.5, truncated to 13.
        /// </summary>
        int getMaxAccuDmg( StageObj targetObj )
        {
            int resRaw = 0;
            float weaponRate = 1.0f;
            if ( targetObj is Hero )
            {
                resRaw = (int)((targetObj as Hero).getTotalResistValue( ItemNight.ELEMENT.POISON ) / 10.0f);
                if ( resRaw < 0 )
                {
                    resRaw = 0;
                }
            }
            else
            {
                int delta = (int)targetObj.getTotalResistValue( ItemNight.ELEMENT.POISON ) - 50;
                if ( delta > 0 )
                {
                    resRaw = delta / 10;
                }
                else
                {
                    resRaw = 0;
                }
                Hero hero = (Game.theOne.curStage.getMainObj() as Hero);
                weaponRate = hero.getWeaponEnchantRate();
            }

            int max = FormulaTable.theOne.poisonMaxDmg - resRaw + extraAccuMaxDmg;

            max = (int)(max * weaponRate);
            if ( max < 0 )
            {
                max = 0;
            }

            return max;
        }

        public override void work( StageObj targetObj, float timePass )
        {
            base.work( targetObj, timePass );

            hurtTick.work( timePass );
            if ( hurtTick.bEnd )
            {
                int totalDmg = 0;

                // A tie goes to spell damage. Whichever source wins, the other is zeroed, so the
                // two never add up.
                if ( spellDmg >= accuDmg )
                {
                    totalDmg = spellDmg;
                    accuDmg = 0;
                }
                else if ( accuDmg > spellDmg )
                {
                    int max = getMaxAccuDmg( targetObj );
                    // The cap trims the stored total itself, so poison added above the cap is
                    // lost.
                    if ( accuDmg > max )
                    {
                        accuDmg = max;
                    }
                    totalDmg = ItemSpell.calcElementResistInt( targetObj as StageActObj,accuDmg,ItemNight.ELEMENT.POISON );
                    // If resistance brings the capped total to nothing, the accumulated value is
                    // dropped.
                    if ( totalDmg <= 0 )
                    {
                        accuDmg = 0;
                    }
                    spellDmg = 0;
                }

                if ( totalDmg > 0 )
                {
                    doDamage( totalDmg, targetObj );
                }

                hurtTick.restart();
            }

            decayTick.work( timePass );
            if ( decayTick.bEnd )
            {
                // Both values fall by only 1 per decay tick. For example, spell 5 with nothing
                // accumulated ends after five decay ticks unless it is refreshed.
                if ( spellDmg > 0 )
                {
                    spellDmg--;
                }
                else
                {
                    spellDmg = 0;
                }

                if ( accuDmg > 0 )
                {
                    accuDmg--;
                }
                else
                {
                    accuDmg = 0;
                }

                if ( spellDmg <= 0 && accuDmg <= 0 )
                {
                    release();
                    // Returning here skips restarting the decay timer once the effect has ended.
                    return;
                }
                decayTick.restart();
            }
        }
    }
}
