/*
 * A collision segment of the level: a line with a floor type, left and right edge flags held in a
 * bit mask, and a sound line that maps x offsets along the segment to ground sound IDs. Instances
 * come from a shared pool. The x helpers assume p1 is the left end, and collision code uses them
 * to test whether a body is over the segment or straddling one of its ends.
 */
using Talribex.Geometry;
using Talribex.IO;
using Talribex.Render;
using UnityEngine;

namespace Talribex.Physic
{
    public class Floor
    {
        public enum TYPE { GROUND, PLATFORM, CEILING, NULL, SLOPE };

        public static ObjPool2<Floor> Pool = new ObjPool2<Floor>("Floor");
        public static Floor Query()
        {
            return Pool.Query();
        }
        public static void Release(Floor fl)
        {
            Pool.Release(fl);
        }

        private SoundLine soundLine = new SoundLine();

        public Line line;
        public TYPE type;
        /// <summary>
        /// These are distinct bit values, so the left and right edge flags can be set independently
        /// in the same mask.
        /// </summary>
        private const int BIT_EDGE_L = 1;
        private const int BIT_EDGE_R = 2;
        private BIT bit;
        public bool bEdgeL
        {
            get { return bit.check(BIT_EDGE_L); }
            set { bit.copy(BIT_EDGE_L, value); }
        }
        public bool bEdgeR
        {
            get { return bit.check(BIT_EDGE_R); }
            set { bit.copy(BIT_EDGE_R, value); }
        }
        public void buildSoundLine()
        {
            soundLine.init(this);
        }

        public void setSound(int offset, int soundID)
        {
            soundLine.setSound(offset, soundID);
        }
        /// <summary>
        /// The offset is the distance from the p1 end, truncated toward zero; for example, x = 37.8
        /// on a segment starting at x = 30 gives offset 7.
        /// </summary>
        public SoundLine.GROUND getGroundID(float x)
        {
            int offset = (int)(x - line.p1.x);
            return soundLine.getGroundID(offset);
        }
        /// <summary>
        /// Version 2 layout is the version byte, the line, the type as a byte, the edge bits and
        /// the sound line; read must consume the fields in this order.
        /// </summary>
        public void write(BinWriter io)
        {
            byte curVer = 2;
            io.write(curVer);

            line.write(io);
            byte ft = (byte)type;
            io.write(ft);
            bit.write(io);
            soundLine.write(io);
        }
        public void read(BinReader io)
        {
            byte version = 0;
            io.read(out version);

            line.read(io);
            byte floorType;
            io.read(out floorType);
            type = (TYPE)floorType;
            bit.read(io);
            // Version 2 data is used as stored. Version 1 reads the stored sound line and then
            // rebuilds it from the segment. Version 0 has no sound line in the stream, so the
            // sound line is only built.
            if (version >= 2)
            {
                soundLine.read(io);
            }
            else if (version >= 1)
            {
                soundLine.read(io);
                buildSoundLine();
            }
            else
            {
                buildSoundLine();
            }

            version++;
        }
        public bool isHoriz()
        {
            return (line.p1.y == line.p2.y);
        }
        public bool isInRangeX(float tx)
        {
            return (tx >= line.p1.x && tx <= line.p2.x);
        }

        /// <summary>
        /// True when a body spanning txL..txR with middle txM straddles an end, and the left end is
        /// tested first. For example, a segment spanning x 10..50 with txL 5, txM 8 and txR 11
        /// gives true with edgeY = p1.y.
        /// </summary>
        public bool isAtEdgeX(float txL, float txM, float txR, out float edgeY)
        {
            edgeY = 0;
            if (txR >= line.p1.x && txM < line.p1.x)
            {
                edgeY = line.p1.y;
                return true;
            }
            if (txL <= line.p2.x && txM > line.p2.x)
            {
                edgeY = line.p2.y;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Picks the nearer end and returns that end's edge flag; an exact tie, such as tx 30 on a
        /// segment spanning 10..50, goes to the left flag.
        /// </summary>
        public bool isNearEdge(float tx)
        {
            if (Mathf.Abs(tx - line.p1.x) > Mathf.Abs(tx - line.p2.x))
                return bEdgeR;
            else
                return bEdgeL;
        }
        /// <summary>
        /// Only an end flagged as an edge counts. Coming from the left, it tests the right probe
        /// and then the bottom probe against this line; coming from the right, it tests the left
        /// probe and then the bottom probe. edgeY is the height of that end.
        /// </summary>
        public bool isHitGroundEdge(Line lineL, float midX, Line lineR, Line lineB, out Point itr, out float edgeY)
        {
            itr.x = 0;
            itr.y = 0;
            edgeY = 0;
            if (midX < line.p1.x && line.p1.x <= lineR.p1.x) // 由左坡往平地走
            {
                if (bEdgeL)
                {
                    if (line.getIntersection(lineR, out itr))
                    {
                        edgeY = line.p1.y;
                        return true;
                    }
                    if (line.getIntersection(lineB, out itr))
                    {
                        edgeY = line.p1.y;
                        return true;
                    }
                }
            }
            else if (midX > line.p2.x && line.p2.x >= lineL.p1.x) // 由右坡往平地走
            {
                if (bEdgeR)
                {
                    if (line.getIntersection(lineL, out itr))
                    {
                        edgeY = line.p2.y;
                        return true;
                    }
                    if (line.getIntersection(lineB, out itr))
                    {
                        edgeY = line.p2.y;
                        return true;
                    }
                }
            }
            return false;
        }

        public void drawSoundLine(DrawTool dt)
        {
            soundLine.draw(this, dt);
        }
        public void draw(DrawTool dt, Color clr)
        {
            dt.drawLine2D(line, clr);
        }
    }
}
