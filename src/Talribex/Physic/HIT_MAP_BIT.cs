/*
 * Other names for COLLIDE_FLAG bits; HERO_OBJ_ALL_BIT is MONSTER | MAP | BLOCK, that is 2 | 1 | 4
 * = 7.
 */
namespace Talribex.Physic
{
    // 物理碰撞群組的另一組名稱, 與 COLLIDE_FLAG 同位元
    public class HIT_MAP_BIT
    {
        public const int NO_BIT = 0;
        public const int HERO_OBJ_A_BIT = COLLIDE_FLAG.MONSTER;
        public const int HERO_OBJ_B_BIT = COLLIDE_FLAG.MAP;
        public const int BLUE_OBJ_A_BIT = COLLIDE_FLAG.BLOCK;
        public const int HERO_OBJ_ALL_BIT = HERO_OBJ_A_BIT | HERO_OBJ_B_BIT | BLUE_OBJ_A_BIT;
    }
}
