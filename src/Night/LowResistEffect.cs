/*
 * Debuff that holds a flat number of resistance points to remove from the target for a time the
 * caller gives. BuffEffectMan.getLowResistPoint returns the value, or 0 when the debuff is absent.
 */
using Talribex.Effect;

namespace Night
{
    public class LowResistEffect : BuffEffect
    {
        static EffectInfo preloadEffectInfo;
        int reducePoint = 0;

        public LowResistEffect( StageObj targetObj )
        {
            if ( preloadEffectInfo == null )
            {
                preloadEffectInfo = new EffectInfo();
                preloadEffectInfo.effectPathName = "Effect/Hero/Spells/ITEM_411_A";
                preloadEffectInfo.maxEmitTime = 9999999.0f;
                preloadEffectInfo.maxLeftTime = 0.5f;
                preloadEffectInfo.preCreateFreeGameObject();
            }

            // This starting lifetime is replaced by setTimePoint, which the manager calls right
            // after creating or restarting the effect.
            _init( targetObj, FormulaTable.theOne.fireTotalTime, preloadEffectInfo, true );
        }

        public int getLowResistPoint()
        {
            return reducePoint;
        }

        public void setTimePoint(float time, int _reducePoint)
        {
            restart( time );
            // A new application replaces the point value instead of adding to it.
            reducePoint = _reducePoint;
        }

        public override void work( StageObj targetObj, float timePass )
        {
            base.work( targetObj, timePass );
        }
    }
}
