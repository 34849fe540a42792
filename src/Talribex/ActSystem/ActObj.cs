/*
 * Gives the attack-target enum the same values as the stage object overlap bits.
 */
using Talribex.SideScroller;

namespace Talribex.ActSystem
{
    public class ActObj
    {
        // 攻擊對象 (attackTargetFlag)
        public enum ATTACK_TARGET : uint
        {
            CHARACTER = StageObj.OVERLAP_BIT_PLAYER,
            MONSTER = StageObj.OVERLAP_BIT_MONSTER,
        }
    }
}
