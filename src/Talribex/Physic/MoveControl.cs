/*
 * Moves a PhysicObj toward one of the points in vPos, once per work call. BACKWARD mode aims at
 * vPos[0], and FORWARD or TARGET mode aims at vPos[1]. The target is offset by baseOffset unless
 * absolute positioning is set. Each call snaps the object onto the target if it is within one
 * step, and otherwise adds a direction to the object's external shift. The reach flags record
 * arrival. The setFromTo/setTargetOffset methods fill the two points and reset the flags; write
 * and read store the path in matching order.
 */
using System;
using System.Collections.Generic;
using Talribex.Geometry;
using Talribex.IO;

namespace Talribex.Physic
{
    public class MoveControl
    {
        public enum MODE
        {
            BACKWARD,
            FORWARD,
            TARGET,
        }

        public MODE mode = MODE.BACKWARD;
        public List<Point> vPos = new List<Point>();
        public float speed = 1.0f;

        /// <summary>
        /// Stored and reloaded by write/read, but work overwrites it each call from the mode (0 for
        /// BACKWARD, 1 otherwise).
        /// </summary>
        private byte curToIndex = 0;

        public Point baseOffset;
        private Point curToPos;
        private Point curDir;

        const int BIT_ABS_POS = (1 << 0);
        const int BIT_REACH = (1 << 1);
        const int BIT_JUST_REACH = (1 << 2);

        /// <summary>
        /// Holds the three flags below; the properties read and write single bits of it.
        /// </summary>
        private BIT bit;
        private bool bAbsPos
        {
            get { return bit.check(BIT_ABS_POS); }
            set { bit.copy(BIT_ABS_POS, value); }
        }
        public bool bReach
        {
            get { return bit.check(BIT_REACH); }
            set { bit.copy(BIT_REACH, value); }
        }
        public bool bJustReach
        {
            get { return bit.check(BIT_JUST_REACH); }
            set { bit.copy(BIT_JUST_REACH, value); }
        }

        /// <summary>
        /// Any mode other than BACKWARD indexes vPos[1], so vPos needs at least two points there;
        /// an empty vPos makes the call do nothing.
        /// </summary>
        public void work(float timePass, PhysicObj sobj)
        {
            if (vPos.Count == 0)
            {
                return;
            }
            if (mode == MODE.BACKWARD)
            {
                curToIndex = 0;
                curToPos = vPos[curToIndex];
                // Relative paths store points without the base offset, so it is added to the local
                // target here each call.
                if (!bAbsPos)
                {
                    curToPos.shift(baseOffset);
                }
            }
            else
            {
                curToIndex = 1;
                curToPos = vPos[curToIndex];
                if (!bAbsPos)
                {
                    curToPos.shift(baseOffset);
                }
            }

            // Cleared every call, so bJustReach is true for exactly the one call on which arrival
            // is first seen; bReach stays true while the object remains on the target.
            bJustReach = false;

            if (sobj.pos.isSame(curToPos))
            {
                if (bReach == false)
                {
                    bJustReach = true;
                }
                bReach = true;
                return;
            }

            bReach = false;

            // If the remaining distance is within one step (speed * timePass, for example 2 * 0.5
            // = 1 unit), the object is placed exactly on the target.
            if (sobj.pos.isShorter(curToPos, speed * timePass))
            {
                sobj.setPos(curToPos);
                return;
            }
            // Direction from the current position to the target, scaled by normalize(speed) and
            // handed to the object as an external shift.
            curDir = new Point(sobj.pos, curToPos);
            curDir.normalize(speed);
            sobj.addExtShift(curDir);
        }

        /// <summary>
        /// Layout is a version byte, an Int16 point count, the points, the mode as a byte,
        /// curToIndex and speed; read consumes them in the same order.
        /// </summary>
        public void write(BinWriter io)
        {

            byte ver = 0;
            io.write(ver);

            io.write((Int16)vPos.Count);
            foreach (var p in vPos)
            {
                p.write(io);
            }
            io.write((byte)mode);

            io.write(curToIndex);
            io.write(speed);
        }

        public void read(BinReader io)
        {

            byte ver = 0;
            // The version is read to keep the stream aligned; its value does not change how the
            // rest is parsed.
            io.read(out ver);

            vPos.Clear();
            // The loop runs count times; a zero or negative count leaves vPos empty.
            for (Int16 n = io.readShort(); n > 0; --n)
            {
                Point p = new Point();
                p.read(io);
                vPos.Add(p);
            }
            mode = (MODE)io.readByte();

            io.read(out curToIndex);
            io.read(out speed);
        }

        /// <summary>
        /// These three accessors read vPos[0] and vPos[1] directly and need two stored points.
        /// </summary>
        public Point getDir()
        {
            return new Point(vPos[0], vPos[1]);
        }
        public float getFromToDist()
        {
            return vPos[0].getDistance(vPos[1]);
        }
        public Point getToPos()
        {
            return vPos[1];
        }

        /// <summary>
        /// Slot 0 takes the object offset and slot 1 the target. The two-entry list is reused when
        /// it already has that size, and clearing both flags lets the next arrival raise bJustReach
        /// again.
        /// </summary>
        public void setTargetOffset(Point targetPos, Point objOffset)
        {
            mode = MODE.TARGET;

            if (vPos.Count != 2)
            {
                vPos.Clear();
                vPos.Add(objOffset);
                vPos.Add(targetPos);
            }
            else
            {
                vPos[0] = objOffset;
                vPos[1] = targetPos;
            }
            curToIndex = 1;
            bReach = false;
            bJustReach = false;
        }

        public void setFromToAbsPos(Point from, Point to)
        {
            // Absolute mode makes work use the points as given, ignoring baseOffset.
            bAbsPos = true;
            if (vPos.Count != 2)
            {
                vPos.Clear();
                vPos.Add(from);
                vPos.Add(to);
            }
            else
            {
                vPos[0] = from;
                vPos[1] = to;
            }
            curToIndex = 1;
            bReach = false;
            bJustReach = false;
        }

        public void setFromToRelativeDefPos(Point from, Point to)
        {
            // Relative mode makes work add baseOffset to the target each call.
            bAbsPos = false;
            if (vPos.Count != 2)
            {
                vPos.Clear();
                vPos.Add(from);
                vPos.Add(to);
            }
            else
            {
                vPos[0] = from;
                vPos[1] = to;
            }
            curToIndex = 1;
            bReach = false;
            bJustReach = false;
        }
    }
}
