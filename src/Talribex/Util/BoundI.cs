/*
 * An integer bounding box that can clamp itself in place. limitMaxRange treats its limits as
 * exclusive sizes, limitRange as inclusive bounds.
 */
namespace Talribex
{
    public struct BoundI
    {
        public int minX;
        public int maxX;
        public int minY;
        public int maxY;

        public BoundI(int _minX, int _maxX, int _minY, int _maxY)
        {
            minX = _minX;
            maxX = _maxX;
            minY = _minY;
            maxY = _maxY;
        }
        /// <summary>
        /// Only the max sides change: with _xMax 100, maxX 120 becomes 99.
        /// </summary>
        public void limitMaxRange(int _xMax, int _yMax)
        {
            if (maxX >= _xMax)
                maxX = _xMax - 1;
            if (maxY >= _yMax)
                maxY = _yMax - 1;
        }

        /// <summary>
        /// Each side is clamped on its own; a box left with min above max is not reordered.
        /// </summary>
        public void limitRange(int _minX, int _maxX, int _minY, int _maxY)
        {
            if (minX < _minX)
                minX = _minX;
            if (minY < _minY)
                minY = _minY;
            if (maxX > _maxX)
                maxX = _maxX;
            if (maxY > _maxY)
                maxY = _maxY;
        }

    }
}
