/*
 * Represents an axis-aligned rectangle by its four edges in y-up coordinates. It offers
 * constructors from Unity bounds and colliders, edge points and lines, resizing, and tests against
 * points, rectangles, circles and segments. Segment tests go through a Liang–Barsky clip that
 * narrows the segment's parameter range [t0,t1] one edge at a time. Every comparison includes the
 * boundary, so shapes that only touch count as overlapping. The plain constructor does not enforce
 * top ≥ bottom or right ≥ left.
 */
namespace Talribex.Geometry
{
    // 矩形, y 向上 : top >= bottom, right >= left
    public struct Rect : Geometry2D
    {
        public float left;
        public float top;
        public float right;
        public float bottom;

        public Rect(float _left, float _top, float _right, float _bottom)
        {
            left = _left;
            top = _top;
            right = _right;
            bottom = _bottom;
        }

        /// <summary>
        /// Bounds are in world space; min maps to left and bottom, and max maps to right and top.
        /// </summary>
        public Rect(UnityEngine.Bounds bounds)
        {
            left = bounds.min.x;
            bottom = bounds.min.y;
            right = bounds.max.x;
            top = bounds.max.y;
        }

        public Rect(UnityEngine.BoxCollider2D box) : this(box.bounds)
        {
        }

        public void calcFromBox(UnityEngine.BoxCollider2D box)
        {
            // Assigning to this replaces all four fields at once.
            this = new Rect(box.bounds);
        }

        public float width { get { return right - left; } }
        public float height { get { return top - bottom; } }
        public float centerX { get { return (left + right) / 2; } }
        public float centerY { get { return (top + bottom) / 2; } }

        public Point center { get { return new Point(centerX, centerY); } }
        public Point topPos { get { return new Point(centerX, top); } }
        public Point bottomPos { get { return new Point(centerX, bottom); } }
        public Point leftTop { get { return new Point(left, top); } }
        public Point rightTop { get { return new Point(right, top); } }
        public Point leftBottom { get { return new Point(left, bottom); } }
        public Point rightBottom { get { return new Point(right, bottom); } }

        // 地板由左到右, 牆由下到上
        public Line topLine { get { return new Line(left, top, right, top); } }
        public Line bottomLine { get { return new Line(left, bottom, right, bottom); } }
        public Line leftLine { get { return new Line(left, bottom, left, top); } }
        public Line rightLine { get { return new Line(right, bottom, right, top); } }

        public void shift(float dx, float dy)
        {
            left += dx;
            right += dx;
            top += dy;
            bottom += dy;
        }

        // 四邊各向外擴 dx, dy
        public void extendSize(float dx, float dy)
        {
            left -= dx;
            right += dx;
            top += dy;
            bottom -= dy;
        }

        // 以中心縮放寬高
        public void shrink(float rate)
        {
            // The rect is scaled about its centre. For example, width 10 with rate 0.5 gives a
            // half-width of 2.5 around the same centre; a rate above 1 enlarges it.
            float hw = width * rate / 2;
            float hh = height * rate / 2;
            float cx = centerX;
            float cy = centerY;
            left = cx - hw;
            right = cx + hw;
            top = cy + hh;
            bottom = cy - hh;
        }

        // 擴大到包含 rc
        public void extend(Rect rc)
        {
            if (rc.left < left) left = rc.left;
            if (rc.right > right) right = rc.right;
            if (rc.top > top) top = rc.top;
            if (rc.bottom < bottom) bottom = rc.bottom;
        }

        // y 上下翻轉 (畫面座標 y 向下 -> y 向上)
        public void flipY()
        {
            // For example, y-down top 2 and bottom 5 become -2 and -5, which keeps top ≥ bottom.
            top = -top;
            bottom = -bottom;
        }

        // 含邊界
        public bool isTouch(Point p)
        {
            return p.x >= left && p.x <= right && p.y >= bottom && p.y <= top;
        }

        public bool isPointInside(Point p)
        {
            return isTouch(p);
        }

        public bool isOverlap(Rect rc)
        {
            // Edges that only touch count as overlap.
            return left <= rc.right && right >= rc.left && bottom <= rc.top && top >= rc.bottom;
        }

        public bool isOverlap(Geometry2D geo)
        {
            // Any Geometry2D that is not a Rect gives false.
            return geo is Rect rc && isOverlap(rc);
        }

        public bool isOverlap(UnityEngine.BoxCollider2D box)
        {
            return isOverlap(new Rect(box));
        }

        public bool isOverlap(UnityEngine.CircleCollider2D circle)
        {
            // The radius comes from the bounds' x extent. The circle's centre is clamped to the
            // rect to find the nearest point. For example, rect 0..2 by 0..2 with centre (3,1) and
            // r 1 gives nearest point (2,1) at distance 1, so the result is true.
            UnityEngine.Bounds b = circle.bounds;
            float cx = b.center.x;
            float cy = b.center.y;
            float r = b.extents.x;
            float nx = cx < left ? left : (cx > right ? right : cx);
            float ny = cy < bottom ? bottom : (cy > top ? top : cy);
            float dx = cx - nx;
            float dy = cy - ny;
            return dx * dx + dy * dy <= r * r;
        }

        public bool isOverlap(Line line)
        {
            float t0;
            return clip(line, out t0);
        }

        // 線段由 p1 出發, 第一個碰到矩形的點 (p1 在內時為 p1)
        public bool getIntersectionNear(Line line, ref Point itr)
        {
            float t0;
            if (!clip(line, out t0))
                return false;
            // t0 is the entry parameter; when p1 is inside the rect it stays 0 and itr is p1.
            itr = new Point(line.p1.x + (line.p2.x - line.p1.x) * t0, line.p1.y + (line.p2.y - line.p1.y) * t0);
            return true;
        }

        // Liang-Barsky : 線段落在矩形內的參數區間 [t0, t1]
        private bool clip(Line line, out float t0)
        {
            // [0,1] covers the whole segment, and each edge can only shrink it.
            t0 = 0;
            float t1 = 1;
            float dx = line.p2.x - line.p1.x;
            float dy = line.p2.y - line.p1.y;
            // For each edge, p is the motion toward its outside and q is p1's distance inside it.
            // Trace: segment (-1,1)-(3,1) against 0..2 by 0..2 gives left r 0.25 (t0) and right r
            // 0.75 (t1). The top and bottom edges pass with p 0, so the entry point is (0,1).
            if (!clipEdge(-dx, line.p1.x - left, ref t0, ref t1)) return false;
            if (!clipEdge(dx, right - line.p1.x, ref t0, ref t1)) return false;
            if (!clipEdge(-dy, line.p1.y - bottom, ref t0, ref t1)) return false;
            if (!clipEdge(dy, top - line.p1.y, ref t0, ref t1)) return false;
            return true;
        }

        private static bool clipEdge(float p, float q, ref float t0, ref float t1)
        {
            // The segment is parallel to this edge, so it survives only if p1 is on the inner
            // side.
            if (p == 0)
                return q >= 0;
            float r = q / p;
            // A negative p means the segment is entering, which raises t0; a positive p means it
            // is leaving, which lowers t1. The test fails once t0 would pass t1.
            if (p < 0)
            {
                if (r > t1) return false;
                if (r > t0) t0 = r;
            }
            else
            {
                if (r < t0) return false;
                if (r < t1) t1 = r;
            }
            return true;
        }
    }
}
