/*
 * A current value bounded above by a maximum, with ratio helpers, clamping mutators, binary
 * serialization of the two ints in cur/max order, and an editor row. fix, full, setMax, add and
 * makeGUI keep cur at or below max; setRate and read do not clamp.
 */
using Talribex.Editor;
using Talribex.IO;

namespace Talribex.UnitAttrib
{
    public class PairAttrib
    {
        public int cur;
        public int max;

        public float rate
        {
            // With max 0 the float division gives NaN when cur is 0 and infinity otherwise.
            get { return (float)cur / (float)max; }
        }

        public float rateR//反過來 max ~ 0 
        {
            get { return 1.0f - (float)cur / (float)max; }
        }

        public void copyTo(PairAttrib pa)
        {
            pa.cur = cur;
            pa.max = max;
        }

        public void fix()
        {
            if (cur > max)
                cur = max;
        }

        public void full()
        {
            cur = max;
        }
        /// <summary>
        /// No clamping: a rate above 1 pushes cur past max. Max 50 with rate 0.5 gives 25.
        /// </summary>
        public void setRate(float rate)
        {
            cur = (int)(max * rate);
        }

        public void setMax(int value, bool bCorrectCur)
        {
            max = value;
            if (cur > max)
                cur = max;

        }

        /// <summary>
        /// Clamps to the range 0 to max. Example: cur 8, max 10: diff +5 gives 10, diff -20 gives
        /// 0.
        /// </summary>
        public void add(int diff)
        {
            cur += diff;
            if (cur < 0)
                cur = 0;
            if (cur > max)
                cur = max;
        }

        /// <summary>
        /// The amount is truncated toward zero: max 50 with rate 0.25 adds 12, not 12.5.
        /// </summary>
        public void addRate(float rate)
        {
            add((int)(max * rate));
        }

        public void write(BinWriter io)
        {
            io.write(cur);
            io.write(max);
        }

        public void read(BinReader io)
        {
            io.read(out cur);
            io.read(out max);
        }

        public void makeGUI(string info,int width)
        {
            ED_GUI.BeginHorizontal();
            ED_GUI.LabelField(info, width);
            cur = ED_GUI.IntField(cur, width);
            // The edited max value is discarded, so only cur can be changed in this row.
            ED_GUI.IntField(max, width);
            ED_GUI.EndHorizontal();
            if (cur > max)
                cur = max;

        }

    }
}
