/*
 * Thunder debuff that strikes the target at a fixed interval for its lifetime. Each strike deals
 * the capped rate damage, reduced by thunder resistance and, for a non-hero, scaled by the main
 * hero's weapon enchant rate. It shows the number and a hit effect and gives the target a hit
 * reaction unless it is a boss. The strike interval is fixed at creation from the original damage
 * and the target's resistance.
 */
using Talribex.Effect;
using Talribex.ActSystem;
using Talribex.Geometry;
using Talribex.Time;

namespace Night
{
    public class ThunderEffect : BuffEffect
    {
        static EffectInfo preloadEffectInfo;
        static EffectInfo preloadHitEffectInfo;
        int dmg = 1;
        Clock tick;

        public ThunderEffect( int oriDmg, int rateDmg, StageObj targetObj )
        {
            // Both damage inputs are capped at thuderMaxDmg. rateDmg is the per-strike damage;
            // oriDmg only sets the interval.
            if ( rateDmg > FormulaTable.theOne.thuderMaxDmg )
            {
                rateDmg = FormulaTable.theOne.thuderMaxDmg;
            }

            dmg = rateDmg;
           
            if ( preloadEffectInfo == null )
            {
                preloadEffectInfo = new EffectInfo();
                preloadEffectInfo.effectPathName = "Character/Hero/role_vfx/skill/Thunder_debuff_1";
                preloadEffectInfo.maxEmitTime = 9999999.0f;
                preloadEffectInfo.maxLeftTime = 0.5f;
                preloadEffectInfo.preCreateFreeGameObject();


                preloadHitEffectInfo = new EffectInfo();
                preloadHitEffectInfo.effectPathName = "Character/Hero/role_vfx/skill/Thunder_debuff_2";
                preloadHitEffectInfo.maxEmitTime = 1;
                preloadHitEffectInfo.maxLeftTime = 3;
                preloadHitEffectInfo.preCreateFreeGameObject();
                
            }

            float resist = targetObj.getTotalResistValue( ItemNight.ELEMENT.THUNDER );

            int dmgBase = oriDmg;
            if ( dmgBase > FormulaTable.theOne.thuderMaxDmg )
            {
                dmgBase = FormulaTable.theOne.thuderMaxDmg;
            }

            float timeByResis = resist / 5.0f * FormulaTable.theOne.thunderResistTimeRate;
            float timeByDmg = dmgBase / FormulaTable.theOne.thunderDmgTimeRateA * FormulaTable.theOne.thunderDmgTimeRateB;

            // More damage shortens the interval and more resistance lengthens it. For example,
            // base 2, oriDmg 100 with rates 100 and 0.5, and resist 10 with rate 0.1 give 2 - 0.5
            // + 0.2 = 1.7 seconds.
            float timeTotal = FormulaTable.theOne.thunderBaseTickTime - timeByDmg + timeByResis;

            tick = new Clock( timeTotal );

            _init( targetObj, FormulaTable.theOne.thunderTotalTime, preloadEffectInfo, true );
        }

        public override void work( StageObj targetObj, float timePass )
        {
            base.work( targetObj, timePass );
            tick.work( timePass );
            if ( tick.bEnd )
            {
                int d = ItemSpell.calcElementResistInt( (StageActObj)targetObj, dmg, ItemNight.ELEMENT.THUNDER );

                //不是hero，作对应的伤害处理
                if ( !( targetObj is Hero ) )
                {
                    Hero hero = (Game.theOne.curStage.getMainObj() as Hero);
                    d = (int)(d * hero.getWeaponEnchantRate());
                }

                doDamage( d, targetObj );
                targetObj.showDamageInfo( d );

                // The shared hit preload is moved to the target before each add, so the added hit
                // effect appears at the target's center.
                preloadHitEffectInfo.setPosition( targetObj.centerPos );
                EffectMan.AddEffectInternal( preloadHitEffectInfo );
                
                // Heroes play a short hurt act, non-boss targets get a hit reaction with a (5, 0)
                // point, and bosses only take the damage.
                if ( targetObj is Hero )
                {
                    (targetObj as Hero).startActHurt_Hero( 0.5f, 0.5f, true, AE_Overlap.HURT.NORMAL_BACK );
                }
                else
                {
                    StageActObj sao = targetObj as StageActObj;
                    if ( !sao.bBoss )
                    {
                        sao._beHitAI(null,AE_Overlap.HURT.NORMAL_BACK,new Point(5,0),1.0f,0, true);
                    }
                }
                tick.restart();
            }
        }
    }
}
