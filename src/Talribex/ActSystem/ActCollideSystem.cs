/*
 * Collide-group and overlap-tag constants, mapped onto the physics collide flags and the stage
 * object overlap bits.
 */
using Talribex.Physic;
using Talribex.SideScroller;

namespace Talribex.ActSystem
{
    // 碰撞群組 (H_) 與被動重疊標籤 (I_TAG_)
    public class ActCollideSystem
    {
        public const int NONE = 0;
        public const int H_BIT = COLLIDE_FLAG.MAP;
        public const int H_PLATFORM_BIT = COLLIDE_FLAG.BLOCK;
        public const int I_TAG_PEXIST = StageObj.OVERLAP_BIT_MONSTER;  // 主角可以打到
    }
}
