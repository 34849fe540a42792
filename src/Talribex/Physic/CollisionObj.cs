/*
 * Base for colliders that answer overlap queries against a Geometry2D.
 */
using Talribex.Geometry;

namespace Talribex.Physic
{
    // 可以和幾何形狀檢查重疊的碰撞物
    public abstract class CollisionObj
    {
        public abstract bool checkOverlap(Geometry2D geo);
    }
}
