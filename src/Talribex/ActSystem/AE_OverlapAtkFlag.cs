/*
 * Gives attack-target flag values for AE_Overlap: NONE and NEVER are both 0, HERO reuses the
 * player overlap bit, and HURT_TYPE 2 is the bit index of the monster hurt-box group (1 << 2 = 4).
 */
using Talribex.SideScroller;

namespace Talribex.ActSystem
{
    public abstract partial class AE_Overlap
    {
        // 攻擊對象旗標 (attackTargetFlag)
        public static class ATK_FLAG
        {
            public const int NONE = 0;
            public const int NEVER = 0;     // 暫時不打任何人
            public const int HERO = StageObj.OVERLAP_BIT_PLAYER;
        }

        // 受傷框群組的位元序號: 1 << HURT_TYPE 是怪物群組
        public const int HURT_TYPE = 2;
    }
}
