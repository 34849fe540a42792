namespace Talribex.Physic
{
    // 物理碰撞群組 (selfCollideBit / targetCollideBit)
    public class COLLIDE_FLAG
    {
        public const int MAP = 1;       // 地圖 (PhysicObj.COLLIDE_BIT_STATIC)
        public const int MONSTER = 2;   // 角色: 主角與怪物
        public const int BLOCK = 4;     // 可破壞的方塊
        public const int REWARD = 16;   // 掉落物
    }
}
