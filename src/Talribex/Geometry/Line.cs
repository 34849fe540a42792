/*
 * Represents a 2D segment between two Points and answers geometric queries: length and slope,
 * movement, closeness, segment–segment intersection and overlap with axis-aligned rectangles. When
 * either segment has zero length, intersection falls back to a point-on-segment check using the
 * private projection. Rectangle tests are handed to Rect's clipping. write and read store p1 then
 * p2 as four floats, so both must keep that order.
 */
using Talribex.IO;

namespace Talribex.Geometry
{
    // 線段 p1 - p2 ; 地板 p1.x < p2.x, 牆 p1.y < p2.y
    public struct Line
    {
        /// <summary>
        /// Tolerance used in two places: it lets the t and u parameters go slightly past 0 and 1 so
        /// touching ends still count, and it is the allowed distance for a point to lie on the
        /// segment.
        /// </summary>
        private const float EPS = 0.00001f;

        public Point p1;
        public Point p2;

        public Line(Point _p1, Point _p2)
        {
            p1 = _p1;
            p2 = _p2;
        }

        public Line(float x1, float y1, float x2, float y2)
        {
            p1 = new Point(x1, y1);
            p2 = new Point(x2, y2);
        }

        public Line(Line line)
        {
            p1 = line.p1;
            p2 = line.p2;
        }

        public Line(UnityEngine.GameObject go1, UnityEngine.GameObject go2)
        {
            p1 = new Point(go1);
            p2 = new Point(go2);
        }

        /// <summary>
        /// These use exact float equality, with no tolerance.
        /// </summary>
        public bool bHorz { get { return p1.y == p2.y; } }
        public bool bVert { get { return p1.x == p2.x; } }
        public bool bZero { get { return p1.isSame(p2); } }

        // dy / dx ; 垂直線為無限大
        public float getSlope()
        {
            // These are floats, so a vertical line gives ±infinity and a zero-length line gives
            // NaN rather than an exception.
            return (p2.y - p1.y) / (p2.x - p1.x);
        }

        public float getLength()
        {
            return p1.getDistance(p2);
        }

        // p1 不動, p2 沿原方向調整到長度 len
        public void setLength(float len)
        {
            // If p1 equals p2 the direction is zero, normalize leaves it zero, and p2 stays at p1
            // whatever len is.
            Point dir = new Point(p1, p2);
            dir.normalize(len);
            p2 = p1;
            p2.shift(dir);
        }

        public void shift(float dx, float dy)
        {
            p1.shift(dx, dy);
            p2.shift(dx, dy);
        }

        public void scale(float s)
        {
            p1.x *= s;
            p1.y *= s;
            p2.x *= s;
            p2.y *= s;
        }

        public void swap()
        {
            Point tmp = p1;
            p1 = p2;
            p2 = tmp;
        }

        // 兩端點 (不論方向) 都在 dist 之內
        public bool isClose(Line line, float dist)
        {
            // The ends are compared in the same order first and then crossed, so a reversed copy
            // also counts as close. A distance exactly equal to dist counts as close.
            if (!p1.isGreater(line.p1, dist) && !p2.isGreater(line.p2, dist))
                return true;
            return !p1.isGreater(line.p2, dist) && !p2.isGreater(line.p1, dist);
        }

        // 點到線段最近的點
        private Point getProjection(Point p)
        {
            float dx = p2.x - p1.x;
            float dy = p2.y - p1.y;
            float len2 = dx * dx + dy * dy;
            if (len2 == 0)
                return p1;
            // t is the position of p along p1→p2, clamped to [0,1] to stay on the segment. For
            // example, p1 (0,0), p2 (10,0) and p (15,3) give t 1.5, clamped to 1, which yields
            // (10,0).
            float t = ((p.x - p1.x) * dx + (p.y - p1.y) * dy) / len2;
            if (t < 0) t = 0;
            else if (t > 1) t = 1;
            return new Point(p1.x + dx * t, p1.y + dy * t);
        }

        // 兩線段的交點 (含端點) ; 平行不算相交, 但零長度線段落在另一線段上算
        public bool getIntersection(Line line, out Point itr)
        {
            itr = default(Point);
            float dx1 = p2.x - p1.x;
            float dy1 = p2.y - p1.y;
            float dx2 = line.p2.x - line.p1.x;
            float dy2 = line.p2.y - line.p1.y;
            // A zero-length segment cannot be solved as a line, so it is tested as a point against
            // the other segment.
            if (dx2 == 0 && dy2 == 0)
                return isOnLine(line.p1, out itr);
            if (dx1 == 0 && dy1 == 0)
                return line.isOnLine(p1, out itr);

            // The cross product is zero for parallel and for collinear segments, so overlapping
            // collinear segments return false.
            float den = dx1 * dy2 - dy1 * dx2;
            if (den == 0)
                return false;
            float ox = line.p1.x - p1.x;
            float oy = line.p1.y - p1.y;
            // t is the position along this segment and u along the other. Trace: this (0,0)-(2,0)
            // and other (1,-1)-(1,1) give den 4 and t = u = 0.5, and the axis rules below then
            // return exactly (1,0).
            float t = (ox * dy2 - oy * dx2) / den;
            float u = (ox * dy1 - oy * dx1) / den;
            if (t < -EPS || t > 1 + EPS || u < -EPS || u > 1 + EPS)
                return false;

            // 水平或垂直線直接取其座標, 避免浮點誤差
            if (line.p1.y == line.p2.y)
                itr.y = line.p1.y;
            else if (p1.y == p2.y)
                itr.y = p1.y;
            else
                itr.y = p1.y + dy1 * t;
            // Same choice for x: an exact vertical coordinate is preferred over the computed one.
            if (line.p1.x == line.p2.x)
                itr.x = line.p1.x;
            else if (p1.x == p2.x)
                itr.x = p1.x;
            else
                itr.x = p1.x + dx1 * t;
            return true;
        }

        private bool isOnLine(Point p, out Point itr)
        {
            // itr is set to p even when the result is false.
            itr = p;
            Point near = getProjection(p);
            return !near.isGreater(p, EPS);
        }

        // 是否碰到以 pos 為中心, 寬 gridX 高 gridY 的方格
        public bool isTouch(Point pos, float gridX, float gridY)
        {
            // The Rect arguments are left, top, right, bottom with y up. For example, pos (0,0)
            // with a 2 by 4 grid gives left -1, top 2, right 1, bottom -2.
            Rect rc = new Rect(pos.x - gridX / 2, pos.y + gridY / 2, pos.x + gridX / 2, pos.y - gridY / 2);
            return rc.isOverlap(this);
        }

        public bool isTouch(Rect rect)
        {
            return rect.isOverlap(this);
        }

        public void write(BinWriter io)
        {
            p1.write(io);
            p2.write(io);
        }

        public void read(BinReader io)
        {
            p1.read(io);
            p2.read(io);
        }
    }
}
