using Talribex.SideScroller;

namespace Talribex.ActSystem
{
    // 攻擊對象旗標 (attackTargetFlag / queryPassiveOverlap)
    public class AEInfo
    {
        public const int TARGET_FLAG_ENEMY = StageObj.OVERLAP_BIT_PLAYER;    // 敵人的攻擊對象: 主角
        public const int TARGET_FLAG_PLAYER = StageObj.OVERLAP_BIT_MONSTER;  // 主角的攻擊對象: 怪物

        // 受傷種類 (噴血的等級)
        public static class HURT
        {
            public const int KNOCK_AIR = (int)AE_Overlap.HURT.HIT_FALL_BACK;
        }
    }
}
