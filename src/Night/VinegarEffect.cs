/*
 * Positive timed buff with a looping visual. While it is active, BuffEffectMan refuses new poison,
 * and applying it clears existing poison.
 */
using Talribex.Effect;

namespace Night
{
    public class VinegarEffect : BuffEffect
    {
        static EffectInfo preloadEffectInfo;

        public VinegarEffect( StageObj targetObj )
        {
            if ( preloadEffectInfo == null )
            {
                preloadEffectInfo = new EffectInfo();
                preloadEffectInfo.effectPathName = "Effect/Hero/326A_vfx_keep";
                preloadEffectInfo.maxEmitTime = 9999; 
                preloadEffectInfo.maxLeftTime = 0.01f;
                preloadEffectInfo.preCreateFreeGameObject();
            }

            // Marked non-negative, so the hero's negative-buff time rate does not change its
            // duration.
            _init( targetObj, FormulaTable.theOne.vinegarBuffTime, preloadEffectInfo, false );
        }

        public override void work( StageObj targetObj, float timePass )
        {
            base.work( targetObj, timePass );
        }
    }
}
