/*
 * Debuff that holds one rate, used both to scale the target's outgoing damage and as its hurt gate
 * rate. BuffEffectMan reads the rate through getLowAtkDmg and getLowHurtGateRate.
 */
using Talribex.Effect;

namespace Night
{
    public class LowAtkHurtGateEffect : BuffEffect
    {
        static EffectInfo preloadEffectInfo;
        /// <summary>
        /// Stays 0 until setTimeRate is called, which the manager does right after creating or
        /// restarting the effect.
        /// </summary>
        float reduceRate;

        public LowAtkHurtGateEffect( StageObj targetObj )
        {
            if ( preloadEffectInfo == null )
            {
                preloadEffectInfo = new EffectInfo();
                preloadEffectInfo.effectPathName = "Effect/Hero/Spells/ITEM_412_B";
                preloadEffectInfo.maxEmitTime = 9999999.0f;
                preloadEffectInfo.maxLeftTime = 0.5f;
                preloadEffectInfo.preCreateFreeGameObject();
            }

            // This starting lifetime is replaced when setTimeRate restarts the timer with the
            // caller's time.
            _init( targetObj, FormulaTable.theOne.fireTotalTime, preloadEffectInfo, true );
        }

        public int getLowAtkDmg(int oriDmg)
        {
            // Truncates toward zero; for example, 25 damage at 0.7 gives 17.
            return (int)(oriDmg * reduceRate);
        }
        public float getLowHurtGateRate()
        {
            return reduceRate;
        }

        public void setTimeRate(float time, float _reduceRate)
        {
            restart( time );
            reduceRate = _reduceRate;
        }

        public override void work( StageObj targetObj, float timePass )
        {
            base.work( targetObj, timePass );
        }
    }
}
