/*
 * Collects the lowest ceiling or object hit by an upward probe from the top of a body. set builds
 * a vertical ray from the top center and a horizontal line across the top, and resets the result.
 * Each doHitCeiling call then keeps the hit with the smallest y.
 */
using Talribex.Geometry;
using Talribex.Script;
using UnityEngine;

namespace Talribex.Physic
{
    public class HitCeilingInfo
    {
        /// <summary>
        /// This sentinel lies far above any level, so the first real hit is always lower; bHit
        /// compares itrPos.y against it.
        /// </summary>
        private const float INVALID_Y = 1000000.0f;

        public Point itrPos = new Point(0.0f,INVALID_Y);
        private float minY;
        private float maxY;
        public float minX;
        public float maxX;
        public float halfW;

        public Line lineCentralUp;
        public Line lineTopHorz;

        public Floor lowCeiling = null;    //是否有撞到天花板

        public PhysicObj lowObj = null;    //是否有撞到物件

        public bool bHit { get { return !(itrPos.y == INVALID_Y); } }

        public BoundF getBoundF()
        {
            BoundF boundF = default(BoundF);
            boundF.extend(lineCentralUp);
            boundF.extend(lineTopHorz);
            return boundF;
        }

        /// <summary>
        /// diffY is the length added to the ray's y. For example, pos (0,0), size (10,20) and diffY
        /// 5 give a ray from (0,20) to (0,25) and a top line from (-5,20) to (5,20).
        /// </summary>
        public void set(Point pos, Point size, float diffY)
        {
            halfW = size.x / 2;
            lineCentralUp.p1 = pos;
            lineCentralUp.p1.y += size.y;
            lineCentralUp.p2 = lineCentralUp.p1;
            lineCentralUp.p2.y += diffY;

            lineTopHorz.p1 = pos;
            lineTopHorz.p1.y += size.y;
            lineTopHorz.p1.x -= halfW;
            lineTopHorz.p2 = pos;
            lineTopHorz.p2.y += size.y;
            lineTopHorz.p2.x += halfW;
            minX = pos.x - halfW;
            maxX = pos.x + halfW;

            lowCeiling = null;
            lowObj = null;
            itrPos = new Point(0.0f, INVALID_Y);
        }

        /// <summary>
        /// Widening the tested line by halfW on both sides lets the center ray catch a ceiling
        /// whose end lies under any part of the body's width.
        /// </summary>
        private bool _doHitLine(Line lineHorz, out Point itrPos)
        {
            lineHorz.p1.x -= halfW;
            lineHorz.p2.x += halfW;

            return lineHorz.getIntersection(lineCentralUp, out itrPos);
        }

        public void doHitCeiling(Floor floorHorz)
        {
            Point pt = default(Point);
            if (_doHitLine(floorHorz.line, out pt))
            {
                if (pt.y < itrPos.y)
                {
                    lowCeiling = floorHorz;
                    itrPos = pt;
                }
            }
        }

        /// <summary>
        /// The object's bottom line is tried first; its top line is tried only if the bottom line
        /// gives no new lowest hit.
        /// </summary>
        public void doHitCeiling(PhysicObj pobj)
        {
            Point pt = default(Point);

            if (_doHitLine(pobj.bottomLine, out pt))
            {
                if (pt.y < itrPos.y)
                {
                    lowObj = pobj;
                    itrPos = pt;
                    return;
                }
            }
            if (_doHitLine(pobj.topLine, out pt))
            {
                if (pt.y < itrPos.y)
                {
                    lowObj = pobj;
                    itrPos = pt;
                }
            }
        }
    }
}
