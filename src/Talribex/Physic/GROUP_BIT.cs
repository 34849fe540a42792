/*
 * MIDDLE_HEAVY_ENEMY combines MAP and BLOCK, giving 1 | 4 = 5.
 */
namespace Talribex.Physic
{
    // 物理碰撞群組, 與 COLLIDE_FLAG 同位元
    public enum GROUP_BIT
    {
        NONE = 0,
        MIDDLE = COLLIDE_FLAG.MONSTER,
        MIDDLE_HEAVY_ENEMY = COLLIDE_FLAG.MAP | COLLIDE_FLAG.BLOCK,
    }
}
