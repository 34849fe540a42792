/*
 * Bleed damage-over-time debuff. Each tick it deals the strongest damage applied so far, reduced
 * by the target's bleed resistance. It also feeds a scaled part of that damage into the target's
 * hurt gate, which makes the target play a hurt act when the gate breaks. Every instance shares
 * one visual, loaded once through the static preload.
 */
using Talribex.Effect;
using Talribex.Time;
using Talribex.Geometry;
using Talribex.ActSystem;

namespace Night
{
    public class BleedEffect : BuffEffect
    {
        static EffectInfo preloadEffectInfo;

        int dmg = 1;
        Clock tick;

        public BleedEffect( StageObj targetObj )
        {
            if ( preloadEffectInfo == null )
            {
                preloadEffectInfo = new EffectInfo();
                preloadEffectInfo.effectPathName = "Character/Hero/role_vfx/skill/blood_debuff";
                preloadEffectInfo.maxEmitTime = 9999999.0f;
                preloadEffectInfo.maxLeftTime = 0.5f;
                preloadEffectInfo.preCreateFreeGameObject();
            }

            tick = new Clock( FormulaTable.theOne.bleedTickTime );
            _init( targetObj, FormulaTable.theOne.bleedTotaltime, preloadEffectInfo, true );
        }

        public void applyDmg( int newDmg )
        {
            // Keeps the highest damage seen, so a weaker reapplication never lowers the tick
            // damage.
            if ( newDmg > dmg )
            {
                dmg = newDmg;
            }
            // Marks the tick as ended, so the next work call deals damage without waiting a full
            // tick.
            tick.setEnd();
        }

        public override void work( StageObj targetObj, float timePass )
        {
            base.work( targetObj, timePass );
            tick.work( timePass );
            if ( tick.bEnd )
            {
                int d = ItemSpell.calcElementResistInt( (StageActObj)targetObj, dmg, ItemNight.ELEMENT.BLEED );
                doDamage( d, targetObj );

                // For example, d = 20 with a rate of 0.5 adds 10 to the hurt gate.
                int hurtGateDmg = (int)(d * FormulaTable.theOne.bleedHurtGateRate);
                StageActObj sao = targetObj as StageActObj;
                // Bleed adds to the hurt gate only while the gate is not already broken. When this
                // tick's amount breaks it, the target plays its hurt act.
                if ( !targetObj.unitAttr.bInBreakHurtGate )
                {
                    targetObj.unitAttr.checkHurtGate( hurtGateDmg, 0, 1.0f, false );

                    //enter break hurt gate
                    if ( targetObj.unitAttr.bBreakHurtGateNow )
                    {
                        sao._doHurtAct_HurtGateAI(null, 0.0f, hurtGateDmg, new Point(), true,AE_Overlap.HURT.NORMAL_BACK );
                    }
                }
                tick.restart();
            }
        }
    }
}
