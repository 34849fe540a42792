/*
 * Samples the segments a weapon trail has recorded into a Line array sized by the caller, so the
 * trail's shape can be used as 2D lines.
 */
using System.Collections.Generic;
using Talribex.Geometry;
using XftWeapon;

namespace Talribex.Effect
{
    public static class XWeaponTrailExt
    {
        // 由刀光記下的刀頭/刀尾點取線段: vLine[0] 最新, 往舊的取到整條刀光的 r 比例; 沒有點時為零長線段
        public static void getLine(this XWeaponTrail trail, Line[] vLine, float r)
        {
            List<XWeaponTrail.Element> vSnap = trail.SnapshotList;
            int count = vSnap.Count;
            // r is clamped to [0,1], and t spreads the array slots evenly over that fraction of
            // the trail.
            r = r < 0 ? 0 : (r > 1 ? 1 : r);
            for (int i = 0; i < vLine.Length; i++)
            {
                if (count == 0)
                {
                    vLine[i] = new Line();
                    continue;
                }
                float t = vLine.Length == 1 ? 0 : (float)i / (vLine.Length - 1);
                // The +0.5 rounds to the nearest snapshot. Trace: with count 11, r 1 and 3 lines,
                // t is 0, 0.5 and 1, which gives indices 10, 5 and 0.
                int index = count - 1 - (int)((count - 1) * r * t + 0.5f);
                XWeaponTrail.Element e = vSnap[index];
                // Only x and y of the snapshot points are used.
                vLine[i] = new Line(e.PointStart.x, e.PointStart.y, e.PointEnd.x, e.PointEnd.y);
            }
        }
    }
}
