/*
 * Declares one overlap test shared by 2D shapes; Rect implements it.
 */
namespace Talribex.Geometry
{
    // 可互相檢查重疊的幾何形狀
    public interface Geometry2D
    {
        bool isOverlap(Geometry2D geo);
    }
}
