/*
 * Holds at most one active effect per BUFF kind for a single stage object, in an array indexed by
 * the enum. Each add method creates the effect on first use or restarts the existing one, then
 * passes in the new damage, time or rate. work advances every slot and clears slots whose effect
 * has ended; release clears them all. The query methods turn active buffs into factors that other
 * code applies: move slow, reduced attack and hurt gate, lowered resistance, and curse damage
 * changes.
 */
using Talribex.SideScroller;

namespace Night
{
    public class BuffEffectMan
    {
        /// <summary>
        /// COUNT is not a buff; it only sizes the slot array.
        /// </summary>
        public enum BUFF
        {
            BURN,
            BLEED,
            THUNDER,
            POISON,
            CURSE,
            ICE_SLOW,
            VINEGAR,
            APPLE_JUICE,
            UNSTUN_POTION,
            LOW_ATK_HURT_GATE,
            LOW_RESIST,
            COUNT,
        }

        const int CURSE_TIME = 3;

        StageObj targetObj;
        BuffEffect[] vBuffEffect = new BuffEffect[(int)(BUFF.COUNT)];

        public BuffEffectMan( StageObj _targetObj )
        {
            targetObj = _targetObj;
        }

        public bool hasBuff( BUFF buff )
        {
            return vBuffEffect[(int)buff] != null;
        }

        public void restartBurn()
        {
            // Only refreshes an existing burn; it never creates one.
            if ( vBuffEffect[(int)BUFF.BURN] is BurnEffect )
            {
                vBuffEffect[(int)BUFF.BURN].restart();
            }
        }

        /// <summary>
        /// Whether the effect is new or existing, setTimeRate ends by restarting the timer with
        /// time. So time becomes the full remaining duration, and reduceRate replaces any earlier
        /// rate.
        /// </summary>
        public void addLowAtkDef( float time, float reduceRate)
        {
            if ( vBuffEffect[(int)BUFF.LOW_ATK_HURT_GATE] == null )
            {
                vBuffEffect[(int)BUFF.LOW_ATK_HURT_GATE] = new LowAtkHurtGateEffect( targetObj );
            }
            else
            {
                vBuffEffect[(int)BUFF.LOW_ATK_HURT_GATE].restart();
            }
            vBuffEffect[(int)BUFF.LOW_ATK_HURT_GATE].restart();
            (vBuffEffect[(int)BUFF.LOW_ATK_HURT_GATE] as LowAtkHurtGateEffect).setTimeRate( time, reduceRate );
        }

        /// <summary>
        /// As with addLowAtkDef, setTimePoint restarts the timer with time and replaces the point
        /// value instead of adding to it.
        /// </summary>
        public void addLowResistPoint( float time, int point )
        {
            if ( vBuffEffect[(int)BUFF.LOW_RESIST] == null )
            {
                vBuffEffect[(int)BUFF.LOW_RESIST] = new LowResistEffect( targetObj );
            }
            else
            {
                vBuffEffect[(int)BUFF.LOW_RESIST].restart();
            }
            (vBuffEffect[(int)BUFF.LOW_RESIST] as LowResistEffect).setTimePoint( time, point );
        }

        /// <summary>
        /// A new burn hit restarts the timer and replaces the tick damage with tickDmg, even when
        /// it is lower.
        /// </summary>
        public void addBurn( int tickDmg, StageObj targetObj )
        {
            if ( vBuffEffect[(int)BUFF.BURN] == null )
            {
                vBuffEffect[(int)BUFF.BURN] = new BurnEffect( targetObj );
            }
            else
            {
                vBuffEffect[(int)BUFF.BURN].restart();
            }
            (vBuffEffect[(int)BUFF.BURN] as BurnEffect).applyDmg( tickDmg );
        }

        /// <summary>
        /// Unlike burn, bleed keeps the higher of the old and new tick damage, and applyDmg makes a
        /// tick land on the next work call.
        /// </summary>
        public void addBleed( int tickDmg, StageObj targetObj )
        {
            if ( vBuffEffect[(int)BUFF.BLEED] == null )
            {
                vBuffEffect[(int)BUFF.BLEED] = new BleedEffect( targetObj );
            }
            else
            {
                vBuffEffect[(int)BUFF.BLEED].restart();
            }
            (vBuffEffect[(int)BUFF.BLEED] as BleedEffect).applyDmg( tickDmg );
        }

        public void addSpellPoison( StageObj targetObj, int dmg )
        {
            //动力核心不受毒素影响
            if ( hasBuff( BUFF.VINEGAR ) )
            {
                return;
            }

            // Spell poison overwrites the stored spell damage, while addAccuPoison below adds to a
            // running total.
            if ( vBuffEffect[(int)BUFF.POISON] == null )
            {
                vBuffEffect[(int)BUFF.POISON] = new PoisonEffect( targetObj );
            }
            else
            {
                vBuffEffect[(int)BUFF.POISON].restart();
            }
            (vBuffEffect[(int)BUFF.POISON] as PoisonEffect).setSpellDmg( targetObj, dmg );
        }
        public void addAccuPoison( StageObj targetObj, int poisonAdd, int extraAccuMaxDmg )
        {
            //动力核心不受毒素影响
            if ( hasBuff( BUFF.VINEGAR ) )
            {
                return;
            }

            if ( vBuffEffect[(int)BUFF.POISON] == null )
            {
                vBuffEffect[(int)BUFF.POISON] = new PoisonEffect( targetObj );
            }
            else
            {
                vBuffEffect[(int)BUFF.POISON].restart();
            }
            (vBuffEffect[(int)BUFF.POISON] as PoisonEffect).incAccuDmg( targetObj, poisonAdd, extraAccuMaxDmg );
        }

        /// <summary>
        /// Restarting right after creation counts as the first stack, so new and existing effects
        /// count stacks the same way.
        /// </summary>
        public void addAppleJuice( StageObj targetObj )
        {
            if ( vBuffEffect[(int)BUFF.APPLE_JUICE] == null )
            {
                vBuffEffect[(int)BUFF.APPLE_JUICE] = new AppleJuiceEffect( targetObj );
                (vBuffEffect[(int)BUFF.APPLE_JUICE] as AppleJuiceEffect).restart();
            }
            else
            {
                vBuffEffect[(int)BUFF.APPLE_JUICE].restart();
            }
        }

        public void addUnstunPotion( StageObj targetObj )
        {
            if ( vBuffEffect[(int)BUFF.UNSTUN_POTION] == null )
            {
                vBuffEffect[(int)BUFF.UNSTUN_POTION] = new UnstunPotion( targetObj );
                (vBuffEffect[(int)BUFF.UNSTUN_POTION] as UnstunPotion).restart();
            }
            else
            {
                vBuffEffect[(int)BUFF.UNSTUN_POTION].restart();
            }
        }

        /// <summary>
        /// Vinegar blocks poison: applying it removes any current poison at once, and both poison
        /// add methods return early while it lasts.
        /// </summary>
        public void addVinegar( StageObj targetObj )
        {
            if ( vBuffEffect[(int)BUFF.VINEGAR] == null )
            {
                vBuffEffect[(int)BUFF.VINEGAR] = new VinegarEffect( targetObj );
            }
            else
            {
                vBuffEffect[(int)BUFF.VINEGAR].restart();
            }
            (vBuffEffect[(int)BUFF.VINEGAR] as VinegarEffect).restart();

            if ( vBuffEffect[(int)BUFF.POISON] != null )
            {
                vBuffEffect[(int)BUFF.POISON].release();
                vBuffEffect[(int)BUFF.POISON] = null;
            }
        }

        /// <summary>
        /// An active thunder is neither refreshed nor changed. Only an application after it ends
        /// uses the new damage values.
        /// </summary>
        public void addThunder( int oriDmg, int rateDmg, StageObj targetObj )
        {
            if ( vBuffEffect[(int)BUFF.THUNDER] == null )
            {
                vBuffEffect[(int)BUFF.THUNDER] = new ThunderEffect( oriDmg, rateDmg, targetObj );
            }
        }

        /// <summary>
        /// Whether the hero holds weapon item 51 is read only when the curse is first created; a
        /// restart keeps the earlier flag.
        /// </summary>
        public void addCurse( Hero hero )
        {
            bool bSword51 = false;
            if ( hero != null )
            {
                if ( hero.getCurWeaponItemID() == 51 )
                {
                    bSword51 = true;
                }
            }
            
            if ( vBuffEffect[(int)BUFF.CURSE] == null )
            {
                vBuffEffect[(int)BUFF.CURSE] = new CurseEffect( targetObj , bSword51);
            }
            else
            {
                vBuffEffect[(int)BUFF.CURSE].restart();
            }
        }

        public void addIceSlow( StageObj so )
        {
            float lifeTme = FormulaTable.theOne.iceSlowTotalTime;

            float resist = (float)so.getTotalResistValue( ItemNight.ELEMENT.ICE );
             
            // Resistance shortens the slow. For example, a total of 6, resist 50 and a rate of 0.2
            // give 6 - 50 / 5 * 0.2 = 4 seconds. A reapplication restarts the timer with the newly
            // computed time.
            lifeTme -= resist / 5.0f * FormulaTable.theOne.iceSlowTimeResistRate;
               

            if ( vBuffEffect[(int)BUFF.ICE_SLOW] == null )
            {
                vBuffEffect[(int)BUFF.ICE_SLOW] = new IceSlowEffect( targetObj, lifeTme );
            }
            else
            {
                vBuffEffect[(int)BUFF.ICE_SLOW].restart( lifeTme );
            }
        }

        /// <summary>
        /// Returns a speed multiplier kept between 0.25 and 1 while the ice slow is active, and 1
        /// otherwise.
        /// </summary>
        public float getMovSlowRate( StageObj so )
        {
            if ( hasBuff( BUFF.ICE_SLOW ) )
            {
                float resistRate = so.getResistDmgRate( ItemNight.ELEMENT.ICE );
                // A lower damage rate from ice resistance means less slow. For example, a
                // resistRate of 0.6 gives 0.25 + 0.4 * 0.75 = 0.55.
                float rate = 0.25f + (1.0f - resistRate) * 0.75f;

                //炼金手杖的特殊效果 增加冰属性效果
                if ( !( so is Hero ) )
                {
                    Hero hero = (Game.theOne.curStage.getMainObj() as Hero);
                    // For a non-hero target, the main hero's enchant rate above 1 deepens the
                    // slow. For example, 1.2 turns 0.55 into 0.35, before the clamp.
                    rate -= hero.getWeaponEnchantRate() - 1.0f;
                }

                if ( rate > 1.0f )
                {
                    rate = 1.0f;
                }
                if ( rate < 0.25f )
                {
                    rate = 0.25f;
                }

                return rate;
            }
            return 1.0f;
        }

        //降低敌人攻防
        public int getLowAtkDmg(int oriDmg)
        {
            // Without the debuff, damage passes through unchanged; with it, damage is scaled by
            // the effect's reduceRate and truncated.
            if ( hasBuff( BUFF.LOW_ATK_HURT_GATE ) )
            {
                return (vBuffEffect[(int)BUFF.LOW_ATK_HURT_GATE] as LowAtkHurtGateEffect).getLowAtkDmg( oriDmg );
            }
            return oriDmg;
        }
        //降低敌人攻防
        public float getLowHurtGateRate()
        {
            if ( hasBuff( BUFF.LOW_ATK_HURT_GATE ) )
            {
                return (vBuffEffect[(int)BUFF.LOW_ATK_HURT_GATE] as LowAtkHurtGateEffect).getLowHurtGateRate();
            }
            return 1.0f;

        }

        public int getLowResistPoint()
        {
            if ( hasBuff( BUFF.LOW_RESIST ) )
            {
                return (vBuffEffect[(int)BUFF.LOW_RESIST] as LowResistEffect).getLowResistPoint();
            }
            return 0;
        }

        //枯萎诅咒对对攻的武器的额外伤害，百分比
        public float getDiffDmgRateOnMonster( StageObj attackObj )
        {
            float diffRate = 0.0f;

            if ( hasBuff( BUFF.CURSE ) )
            {
                diffRate -= FormulaTable.theOne.curseBaseATKRate;
                
                // Returns an additive rate, or 0 without curse. The resistance comes from the
                // attacker, not the cursed target. For example, base 0.3, attacker curse resist 25
                // and resistRate 10 give -0.3 + 25 / 5 * 10 / 100 = 0.2.
                float resist = (attackObj as StageObj).getTotalResistValue( ItemNight.ELEMENT.CURSE );
                diffRate += (float)resist / 5.0f * FormulaTable.theOne.resistRate / 100.0f;
            }

            return diffRate;
        }

        public int calcCurseDmgOnHero( int oriDmg, StageActObj attackObj )
        {
            float rate = 1.0f;

            if ( hasBuff( BUFF.CURSE ) )
            {
                // For example, 100 damage becomes 50. If the curse was made with the bSword51 flag
                // and sword51EnchantRate is 0.2, the result is 100 * 0.5 * 0.8 = 40.
                rate -= 0.50f; //50% dmg
                if ( (vBuffEffect[(int)BUFF.CURSE] != null) && (vBuffEffect[(int)BUFF.CURSE] as CurseEffect).bSword51 )
                {
                    rate *= (1.0f - FormulaTable.theOne.sword51EnchantRate);//橡木大剑的特殊效果，敌人受到诅咒伤害降低
                }
            }
            
            return (int)(oriDmg * rate);
        }

        /// <summary>
        /// An ended effect is released and its slot cleared in the same pass, so hasBuff is false
        /// from the frame its timer runs out. This also covers effects that ended themselves
        /// through doDamage or decay.
        /// </summary>
        public void work( float timePass )
        {
            for ( int i = 0; i < vBuffEffect.Length; i++ )
            {
                if ( vBuffEffect[i] != null )
                {
                    vBuffEffect[i].work( targetObj, timePass );
                    if ( vBuffEffect[i].bEnd )
                    {
                        vBuffEffect[i].release() ;
                        vBuffEffect[i] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Fades every visual and empties all slots; later add calls create fresh effects.
        /// </summary>
        public void release()
        {
            for ( int i = 0; i < vBuffEffect.Length; i++ )
            {
                if ( vBuffEffect[i] != null )
                {
                    vBuffEffect[i].release();
                    vBuffEffect[i] = null;
                }
            }
        }
    }
}
