/*
 * Finds the nearest wall in the direction of a horizontal move. set builds a ray at mid height
 * from the body's center to its leading side plus diffX, and each doHitWall call keeps the closest
 * crossing in stopPos. Object sides are tested through the same line routine.
 */
using Talribex.Geometry;
using Talribex.Script;
using UnityEngine;

namespace Talribex.Physic
{
    public class HitWallInfo
    {
        public bool bToRight;

        public float halfH;
        public float minY;
        public float maxY;
        public Line centerLine;

        public Point stopPos;
        public bool bHit = false;

        public BoundF getBoundF()
        {
            BoundF boundF = new BoundF(centerLine);
            boundF.extendY(minY,maxY);
            return boundF;
        }

        /// <summary>
        /// For example, pos (0,0), size (10,20) and diffX 4 give halfH 10 and a ray from (0,10) to
        /// (9,10). stopPos.x starts beyond any real x on the far side of the move.
        /// </summary>
        public void set(Point pos, Point size, float diffX)
        {
            bHit = false;
            bToRight = (diffX > 0);
            halfH = size.y / 2;
            minY = pos.y;
            maxY = pos.y + size.y;
            float midY = pos.y + halfH;
            if (bToRight)
            {
                centerLine = new Line(pos.x, midY, pos.x + size.x / 2 + diffX, midY);
                stopPos.x = 1000000.0f;
            }
            else
            {
                centerLine = new Line(pos.x, midY, pos.x - size.x / 2 + diffX, midY);
                stopPos.x = -1000000.0f;
            }
        }
        /// <summary>
        /// The wall is lengthened by halfH at both ends, so a wall that covers only part of the
        /// body's height still crosses the mid-height ray. Returns true only when this wall sets a
        /// new nearest stop.
        /// </summary>
        public bool doHitWall(Line wall)
        {
            bool bHit = false;
            Point cw = default(Point);
            wall.p1.y -= halfH;
            wall.p2.y += halfH;
            if (wall.getIntersection(centerLine, out cw))
            {
                if (bToRight)
                {
                    if (this.bHit)
                    {
                        if (cw.x < stopPos.x)
                        {
                            stopPos = cw;
                            bHit = true;
                        }
                    }
                    else
                    {
                        stopPos = cw;
                        this.bHit = true;
                        bHit = true;
                    }
                }
                else
                {
                    if (this.bHit)
                    {
                        if (cw.x > stopPos.x)
                        {
                            stopPos = cw;
                            bHit = true;
                        }
                    }
                    else
                    {
                        stopPos = cw;
                        this.bHit = true;
                        bHit = true;
                    }
                }
            }
            return bHit;
        }
        /// <summary>
        /// Tests the object side that faces the move first, and tests the opposite side only if the
        /// first does not give a new nearest stop.
        /// </summary>
        public void doHitWall(PhysicObj po)
        {
            if (bToRight)
            {
                if (!doHitWall(po.leftLine))
                {
                    doHitWall(po.rightLine);
                }
            }
            else
            {
                if (!doHitWall(po.rightLine))
                {
                    doHitWall(po.leftLine);
                }
            }
        }
    }
}
