/*
 * Holds a unit's fixed-size arrays of current/maximum pairs and of initial/point values, and
 * copies or serializes them element by element. The constructor fills both arrays with new
 * objects, so no element starts out null. write emits a version byte, then each array as a
 * one-byte count followed by its elements. read consumes that same layout, filling slots in order
 * and reading past any surplus entries so the stream stays aligned.
 */
using Talribex.Editor;
using Talribex.IO;


namespace Talribex.UnitAttrib
{
    public class BaseUnitAttrib
    {
        protected PairAttrib[] vPairAttr;
        public PointAttr[] vPointAttr;
        public BaseUnitAttrib(int pairAttrCount, int pointAttrCount)
        {
            vPairAttr = new PairAttrib[pairAttrCount];
            for (int i = 0; i < vPairAttr.Length; i++)
                vPairAttr[i] = new PairAttrib();

            vPointAttr = new PointAttr[pointAttrCount];
            for (int i = 0; i < vPointAttr.Length; i++)
                vPointAttr[i] = new PointAttr();
        }

        /// <summary>
        /// The target's arrays must be at least as long as this instance's, because indexes run
        /// over this instance's lengths; a shorter target throws IndexOutOfRangeException.
        /// </summary>
        public void copyTo(BaseUnitAttrib bu)
        {
            for (int i = 0; i < vPairAttr.Length; i++)
                vPairAttr[i].copyTo(bu.vPairAttr[i]);

            for (int i = 0; i < vPointAttr.Length; i++)
                vPointAttr[i].copyTo(bu.vPointAttr[i]);
        }

        public void write(BinWriter io)
        {
            byte VERSION = 0;
            io.write(VERSION);
            // The count occupies a single byte, so only lengths 0–255 are recorded as they are.
            io.write((byte)vPairAttr.Length);
            foreach (PairAttrib a in vPairAttr)
            {
                a.write(io);
            }
            io.write((byte)vPointAttr.Length);
            foreach (PointAttr a in vPointAttr)
            {
                a.write(io);
            }
        }

        public void read(BinReader io)
        {
            // The version byte is read only so that the stream position matches what write
            // produced.
            byte version = io.readByte();
            {
                byte total = io.readByte();
                for (int i = 0; i < total; i++)
                {
                    // Entries beyond the local array length are still read into a throwaway object
                    // so the next section starts at the right byte; if the stream holds fewer
                    // entries, the remaining slots keep their earlier values.
                    if (i < vPairAttr.Length)
                    {
                        vPairAttr[i] = new PairAttrib();
                        vPairAttr[i].read(io);
                    }
                    else
                    {//discard
                        PairAttrib discard = new PairAttrib();
                        discard.read(io);
                    }
                }
            }
            {
                byte total = io.readByte();
                for (int i = 0; i < total; i++)
                {
                    if (i < vPointAttr.Length)
                    {
                        vPointAttr[i] = new PointAttr();
                        vPointAttr[i].read(io);
                    }
                    else
                    {//discard
                        PointAttr discard = new PointAttr();
                        discard.read(io);
                    }
                }
            }
        }
    }
}
