/*
 * Positive timed hero buff that keeps only a timer and a looping visual on the target. Other code
 * can test for it with BuffEffectMan.hasBuff(UNSTUN_POTION).
 */
using Talribex.Effect;

namespace Night
{
    public class UnstunPotion : BuffEffect
    {
        Hero hero;
        static EffectInfo preloadEffectInfo;
        public UnstunPotion( StageObj targetObj )
        {
            hero = targetObj as Hero;

            if ( preloadEffectInfo == null )
            {
                preloadEffectInfo = new EffectInfo();
                preloadEffectInfo.effectPathName = "Effect/Hero/268A_vfx_keep";
                preloadEffectInfo.maxEmitTime = 99999; 
                preloadEffectInfo.maxLeftTime = 0.01f;
                preloadEffectInfo.preCreateFreeGameObject();
            }

            // Marked non-negative, so the hero's negative-buff time rate does not change its
            // duration.
            _init( targetObj, FormulaTable.theOne.unstunPotionMaxTime, preloadEffectInfo, false );
        }

        public override void restart()
        {
            base.restart();
        }

        public override void work( StageObj targetObj, float timePass )
        {
            base.work( targetObj, timePass );
        }
    }
}
