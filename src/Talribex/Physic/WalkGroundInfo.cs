/*
 * A vertical probe through the walker's position, used to find the top of an object it walks onto.
 * set builds the probe, and each doWalkGround call raises itrPos.y to the highest object top it
 * crosses.
 */
using Talribex.Geometry;
using Talribex.Script;

namespace Talribex.Physic
{
    public class WalkGroundInfo
    {
        public enum MOVE_TYPE
        {
            NORMAL,
            UP_STAIR,
            DOWN_STAIR,
            ORIGINAL,
        };

        public Line line;
        public MOVE_TYPE _moveType;

        public Floor highFloor = null;

        public Point itrPos;

        public BoundF getBoundF()
        {
            return new BoundF(line);
        }

        /// <summary>
        /// The probe reaches 1.1 times |dx| above and below pos; for example, dx 10 spans pos.y -
        /// 11 to pos.y + 11.
        /// </summary>
        public void set(Point pos, float dx, MOVE_TYPE t_moveType)
        {
            _moveType = t_moveType;
            float absDX = UnityEngine.Mathf.Abs(dx) * 1.1f;
            line.p1 = pos;
            line.p1.y -= absDX;
            line.p2 = pos;
            line.p2.y += absDX;
            highFloor = null;
        }

        public void doWalkGround(PhysicObj pobj)
        {
            Point itr = default(Point);
            if (line.getIntersection(pobj.topLine, out itr))
            {
                if (itr.y > itrPos.y)
                {
                    itrPos.y = itr.y;
                }
            }
        }
    }
}
