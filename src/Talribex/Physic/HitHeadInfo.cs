/*
 * Sweeps a horizontal line at head height across the range a body covers while moving by diffX,
 * and records the nearest ceiling line it meets in the direction of motion. set resets the state,
 * and doHitHead is then called once per candidate line.
 */
using Talribex.Geometry;
using Talribex.Script;
using UnityEngine;

namespace Talribex.Physic
{
    public class HitHeadInfo
    {
        public bool bToRight;

        public float minX;
        public float maxX;
        public Line topLine;

        public Point stopPos;
        public bool bHit = false;

        public BoundF getBoundF()
        {
            return new BoundF(topLine);
        }

        /// <summary>
        /// The line spans from the trailing side to the leading side plus diffX; for example, pos.x
        /// 0, width 10 and diffX 3 give x -5..8. A diffX of zero is treated as moving left.
        /// </summary>
        public void set(Point pos, Point size, float diffX)
        {
            bHit = false;
            bToRight = (diffX > 0);
            float halfW = size.x / 2;
            float upY = pos.y + size.y;
            if (bToRight)
            {
                minX = pos.x - halfW;
                maxX = pos.x + halfW + diffX;
                topLine = new Line(minX, upY, maxX, upY);
                stopPos.x = 1000000.0f;
            }
            else
            {
                minX = pos.x - halfW + diffX;
                maxX = pos.x + halfW;
                topLine = new Line(minX, upY, maxX, upY);
                stopPos.x = -1000000.0f;
            }
        }

        /// <summary>
        /// Moving right keeps the smallest hit x and moving left keeps the largest, so stopPos ends
        /// as the nearest contact.
        /// </summary>
        public void doHitHead(Line ceilingLine)
        {
            Point cw = default(Point);
            if (ceilingLine.getIntersection(topLine, out cw))
            {
                if (bToRight)
                {
                    if (bHit)
                    {
                        if (cw.x < stopPos.x)
                        {
                            stopPos = cw;
                        }
                    }
                    else
                    {
                        bHit = true;
                        stopPos = cw;
                    }
                }
                else
                {
                    if (bHit)
                    {
                        if (cw.x > stopPos.x)
                        {
                            stopPos = cw;
                        }
                    }
                    else
                    {
                        bHit = true;
                        stopPos = cw;
                    }
                }
            }
        }
    }
}
