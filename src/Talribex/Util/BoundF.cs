/*
 * An axis-aligned float bounding box built by widening its min/max sides with points or lines,
 * convertible to an integer BoundI. The int constructor ignores its argument and starts each min
 * above its max, so the first extend sets both sides.
 */
using Talribex.Geometry;

namespace Talribex
{
    public struct BoundF
    {
        public float minX;
        public float maxX;
        public float minY;
        public float maxY;

        /// <summary>
        /// ±999999 sentinels: a coordinate beyond that size on the same side never replaces the
        /// starting value.
        /// </summary>
        public BoundF(int zero)
        {
            minX = 999999;
            maxX =-999999;
            minY = 999999;
            maxY =-999999;
        }

        public BoundF(Rect rect)
        {
            minX = rect.left;
            maxX = rect.right;
            minY = rect.bottom;
            maxY = rect.top;
        }
        public BoundF(Line line)
        {
            minX = 999999;
            maxX = -999999;
            minY = 999999;
            maxY = -999999;
            extend(line.p1);
            extend(line.p2);

            // Negative minimums are raised to 0; a line from (-3,2) to (5,7) gives minX 0, maxX 5,
            // minY 2, maxY 7.
            if (minY < 0)
                minY = 0;
            if (minX < 0)
                minX = 0;

        }

        public void scaleDiv(Point scale)
        {
            minX /= scale.x;
            maxX /= scale.x;
            minY /= scale.y;
            maxY /= scale.y;
        }

        public void extend(Line line)
        {
            extend(line.p1);
            extend(line.p2);
        }

        public void extendY(float _yMin, float _yMax)
        {
            if (minY > _yMin)
                minY = _yMin;
            if (maxY < _yMax)
                maxY = _yMax;
        }
        public void extend(Point pnt)
        {
            if (minX > pnt.x)
                minX = pnt.x;
            if (maxX < pnt.x)
                maxX = pnt.x;

            if (minY > pnt.y)
                minY = pnt.y;
            if (maxY < pnt.y)
                maxY = pnt.y;
        }

        /// <summary>
        /// The casts truncate toward zero: 2.7 becomes 2 and -1.5 becomes -1.
        /// </summary>
        public BoundI toInt()
        {
            return new BoundI((int)minX, (int)maxX, (int)minY, (int)maxY);
        }
    }
}
