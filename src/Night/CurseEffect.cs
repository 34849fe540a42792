/*
 * Timed curse debuff with a shared visual. It deals no damage itself; BuffEffectMan reads its
 * presence and bSword51 to change damage dealt and taken.
 */
using Talribex.Effect;

namespace Night
{
    public class CurseEffect : BuffEffect
    {
        static EffectInfo preloadEffectInfo;
        /// <summary>
        /// Set from whether the hero held weapon item 51 when the curse was first applied;
        /// restarting the curse does not change it.
        /// </summary>
        public bool bSword51;

        public CurseEffect( StageObj targetObj ,bool bSword51)
        {
            this.bSword51 = bSword51;

            if ( preloadEffectInfo == null )
            {
                preloadEffectInfo = new EffectInfo();
                preloadEffectInfo.effectPathName = "Character/Hero/role_vfx/skill/cursed_debuff";
                preloadEffectInfo.maxEmitTime = 9999999.0f;
                preloadEffectInfo.maxLeftTime = 0.5f;
                preloadEffectInfo.preCreateFreeGameObject();
            }

            _init( targetObj, FormulaTable.theOne.curseTotalTime, preloadEffectInfo ,true);
        }

        public override void work( StageObj targetObj, float timePass )
        {
            base.work( targetObj, timePass );
        }
    }
}
