/*
 * Holds a 2D float point or vector and the arithmetic the geometry code builds on: shifting,
 * distances, threshold tests, scaling to a length, setting from an angle and stepwise movement.
 * Threshold tests compare squared distances, so no square root is taken. isSame and equal use
 * exact float equality. write and read store x then y.
 */
using Talribex.IO;

namespace Talribex.Geometry
{
    // 2D 點或向量, y 向上 (同 Unity)
    public struct Point
    {
        public float x;
        public float y;

        public static readonly Point zero = new Point(0, 0);

        public Point(float _x, float _y)
        {
            x = _x;
            y = _y;
        }

        // from 指向 to 的向量
        public Point(Point from, Point to)
        {
            x = to.x - from.x;
            y = to.y - from.y;
        }

        public Point(UnityEngine.Vector3 v)
        {
            x = v.x;
            y = v.y;
        }

        public Point(UnityEngine.GameObject go)
        {
            // Takes the world position and drops z.
            UnityEngine.Vector3 v = go.transform.position;
            x = v.x;
            y = v.y;
        }

        public void reset()
        {
            x = 0;
            y = 0;
        }

        public void shift(float dx, float dy)
        {
            x += dx;
            y += dy;
        }

        public void shift(Point d)
        {
            x += d.x;
            y += d.y;
        }

        public float getDistancePow(Point p)
        {
            float dx = p.x - x;
            float dy = p.y - y;
            return dx * dx + dy * dy;
        }

        public float getDistance(Point p)
        {
            return (float)System.Math.Sqrt(getDistancePow(p));
        }

        // 向量長度
        public float getDistance()
        {
            return (float)System.Math.Sqrt(x * x + y * y);
        }

        // 距離小於 dist
        public bool isShorter(Point p, float dist)
        {
            // A distance exactly equal to dist makes both isShorter and isGreater false. Because
            // dist is squared, a negative dist acts like its absolute value.
            return getDistancePow(p) < dist * dist;
        }

        // 距離大於 dist
        public bool isGreater(Point p, float dist)
        {
            return getDistancePow(p) > dist * dist;
        }

        public bool isSame(Point p)
        {
            return x == p.x && y == p.y;
        }

        public bool equal(Point p)
        {
            return isSame(p);
        }

        // 保持方向, 長度設為 len ; 零向量不變
        public void normalize(float len)
        {
            float cur = (float)System.Math.Sqrt(x * x + y * y);
            if (cur == 0)
                return;
            // For example, (3,4) with len 10 becomes (6,8). A negative len reverses the direction.
            x = x * len / cur;
            y = y * len / cur;
        }

        public void setDegreeLen(float degree, float len)
        {
            // The angle is counter-clockwise from +x with y up. For example, 90 degrees and len 2
            // give about (0,2); x is a tiny nonzero value from float rounding.
            double rad = degree * System.Math.PI / 180;
            x = (float)(System.Math.Cos(rad) * len);
            y = (float)(System.Math.Sin(rad) * len);
        }

        // 往 target 移動 step, 到達時回傳 true
        public bool moveTo(Point target, float step)
        {
            // Snaps to the target once it is within step, so the final move never overshoots. For
            // example, from (0,0) toward (3,4) with step 2 the point moves to (1.2,1.6) and
            // returns false.
            if (!isGreater(target, step))
            {
                x = target.x;
                y = target.y;
                return true;
            }
            Point dir = new Point(this, target);
            dir.normalize(step);
            shift(dir);
            return false;
        }

        public void write(BinWriter io)
        {
            io.write(x);
            io.write(y);
        }

        public void read(BinReader io)
        {
            io.read(out x);
            io.read(out y);
        }
    }
}
