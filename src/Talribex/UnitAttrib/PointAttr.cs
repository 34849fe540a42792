/*
 * A pair of ints, an initial value and a point value, with copying, binary read/write in that
 * order, and an editor row for the point value.
 */
using Talribex.Editor;
using Talribex.IO;


namespace Talribex.UnitAttrib
{
    public class PointAttr
    {
        public int initial;
        public int point;

        public void copyTo(PointAttr pa)
        {
            pa.initial = initial;
            pa.point = point;
        }

        public void write(BinWriter io)
        {
            io.write(initial);
            io.write(point);
        }
        public void read(BinReader io)
        {
            io.read(out initial);
            io.read(out point);
        }

        /// <summary>
        /// bChange is only ever set to true, never cleared, so one flag can collect changes from
        /// several rows.
        /// </summary>
        public void makeGUI(string info, int width, ref bool bChange)
        {
            int old = point;
            ED_GUI.BeginHorizontal();
            ED_GUI.LabelField(info, width);
            point = ED_GUI.IntField(point, width);
            ED_GUI.EndHorizontal();
            if (old != point)
                bChange = true;
        }



    }



}
