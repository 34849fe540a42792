/*
 * Ice slow debuff whose lifetime the caller computes from ice resistance. The slow itself comes
 * from BuffEffectMan.getMovSlowRate while this effect is active.
 */
using Talribex.Effect;

namespace Night
{
    public class IceSlowEffect : BuffEffect
    {
        static EffectInfo preloadEffectInfo;
        public IceSlowEffect( StageObj targetObj, float lifeTime )
        {
            if ( preloadEffectInfo == null )
            {
                preloadEffectInfo = new EffectInfo();
                preloadEffectInfo.effectPathName = "Character/Hero/role_vfx/skill/ice_debuff";
                preloadEffectInfo.maxEmitTime = 9999999.0f;
                preloadEffectInfo.maxLeftTime = 1.0f;
                preloadEffectInfo.preCreateFreeGameObject();
            }

            // As a negative effect, its timer on a hero runs at the hero's negative-buff rate.
            _init( targetObj, lifeTime, preloadEffectInfo ,true);
        }

        public override void work( StageObj targetObj, float timePass )
        {
            base.work( targetObj, timePass );
        }
    }
}
