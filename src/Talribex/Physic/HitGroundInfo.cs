/*
 * Collects the highest floor, line group or object hit by a vertical probe under a body. set
 * places the probe from pos.y + topYOffset to pos.y + diffY and resets the hit. Each doHitGround
 * call then keeps the intersection with the largest y. Horizontal lines are widened only on the
 * sides the caller allows, while sloped lines are also tested through short horizontal stubs at
 * their ends, so a body stepping onto the end of a slope still lands.
 */
using Talribex.Geometry;
using Talribex.Script;

namespace Talribex.Physic
{
    public class HitGroundInfo
    {
        /// <summary>
        /// This sentinel lies far below any level, so any real hit is higher.
        /// </summary>
        private const float INVALID_Y = -1000000.0f;

        public bool bInMud;

        public Point itrPos = new Point(0.0f, INVALID_Y);
        public float minX;
        public float maxX;
        public float halfW;
        public Line line;

        public Floor highFloor = null;    //是否有踩到地面

        public LineGroup highLineGroup = null;    //是否有踩到地面

        public PhysicObj highObj = null;    //是否有踩到物件

        public bool bCheckSound = false;

        public float topYOffset;

        public bool bHit { get { return !(itrPos.y == INVALID_Y); } }

        /// <summary>
        /// Builds a private ground floor 20 units wide, centered on standPos and flagged as an edge
        /// on both sides, and reports it as the hit. It is created with new rather than taken from
        /// the pool.
        /// </summary>
        public void setMudGround(Point standPos)
        {
            bInMud = true;
            itrPos = standPos;
            highFloor = new Floor();
            highFloor.type = Floor.TYPE.GROUND;
            highFloor.bEdgeL = true;
            highFloor.bEdgeR = true;
            highFloor.line = new Line(standPos, standPos);
            highFloor.line.p1.x -= 10.0f;
            highFloor.line.p2.x += 10.0f;
        }
        /// <summary>
        /// Unlike set, clear also resets bInMud.
        /// </summary>
        public void clear()
        {
            bInMud = false;
            highFloor = null;
            highLineGroup = null;
            highObj = null;
            itrPos.y = INVALID_Y;
        }
        public Rect getGridRect()
        {
            return new Rect()
            {
                left = minX,
                right = maxX,
                top = line.p1.y,
                bottom = line.p2.y,
            };
        }
        /// <summary>
        /// set does not change bInMud; only clear and setMudGround do.
        /// </summary>
        public void set(Point pos, float width, float diffY)
        {
            halfW = width / 2;
            line.p1 = pos;
            line.p1.y += topYOffset;
            line.p2 = pos;
            line.p2.y += diffY;
            minX = pos.x - halfW;
            maxX = pos.x + halfW;

            highFloor = null;
            highLineGroup = null;
            highObj = null;
            itrPos.y = INVALID_Y;
        }


        /// <summary>
        /// Take halfW 8 and a slope from (10,0) to (30,10) that the probe misses: the left stub
        /// runs from (2,0) to (10,0) and the right stub from (30,10) to (38,10). The stubs do not
        /// depend on bExtendL or bExtendR.
        /// </summary>
        private bool _doHitLineExtLR(Line testLine, out Point itrPos,bool bExtendL,bool bExtendR)
        {
            if (testLine.bHorz)
            {
                //這種情況一定是看著地板走，故採嚴苛條件
                Line copyLine = testLine;
                if(bExtendL==true)
                    copyLine.p1.x -= halfW;
                if (bExtendR == true)
                    copyLine.p2.x += halfW;
                return copyLine.getIntersection(line, out itrPos);
            }
            if (line.getIntersection(testLine, out itrPos))
            {
                //這種情況上坡可能會撞到坡的端點，故採寬鬆條件
                return true;
            }
            else
            {
                Line extLine = default(Line);
                extLine.p1 = testLine.p1;
                extLine.p1.x -= halfW;
                extLine.p2 = testLine.p1;
                if (extLine.getIntersection(line, out itrPos))
                {
                    return true;
                }
                extLine.p1 = testLine.p2;
                extLine.p2 = testLine.p2;
                extLine.p2.x += halfW;
                if (extLine.getIntersection(line, out itrPos))
                {
                    return true;
                }
            }
            return false;
        }

        public void doHitGround(LineGroup lineGroup, Floor floorHorz,bool bExtendL,bool bExtendR)
        {
            Point pt = default(Point);
            if (_doHitLineExtLR(floorHorz.line, out pt, bExtendL, bExtendR))
            {
                if (pt.y > itrPos.y)
                {
                    highFloor = floorHorz;
                    highLineGroup = lineGroup;
                    itrPos = pt;
                }
            }
        }
        /// <summary>
        /// bottomLine is tried only when topLine gives no intersection at all, not when its hit is
        /// merely lower than the current one.
        /// </summary>
        public void doHitGround(PhysicObj pobj, bool bExtendL, bool bExtendR)
        {
            Point pt = default(Point);

            if (_doHitLineExtLR(pobj.topLine, out pt, bExtendL, bExtendR))
            {
                if (pt.y > itrPos.y)
                {
                    highObj = pobj;
                    itrPos = pt;
                }
            }
            else
            {
                if (_doHitLineExtLR(pobj.bottomLine, out pt, bExtendL, bExtendR))
                {
                    if (pt.y > itrPos.y)
                    {
                        highObj = pobj;
                        itrPos = pt;
                    }
                }
            }
        }
    }
}
