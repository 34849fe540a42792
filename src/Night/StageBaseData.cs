/*
 * Extends the shared stage data with two per-stage settings: which minimap kind to show, and
 * whether the stage is above ground, below ground or a room. The editor changes them through
 * popups. Both are stored as single bytes after a version byte.
 */
using Talribex.IO;
using Talribex.Geometry;
using Talribex.Editor;

namespace Night
{
    public class StageBaseData : Talribex.SideScroller.StageBaseData
    {
        public enum MAP_TYPE
        {
            NO_MAP,
            DREAM,
            REALITY,
            COUNT,
        };

        public enum DISP
        {
            ABOVE,
            BELOW,
            ROOM,
            COUNT,
        };
        /// <summary>
        /// Popup labels, one per DISP value in enum order; COUNT has no label.
        /// </summary>
        public static string[] vDispStr = new string[] { "地表", "地下", "室內" };

        /// <summary>
        /// Popup labels, one per MAP_TYPE value in enum order.
        /// </summary>
        static string[] vSpaceStr = new string[] { "不顯示小地圖", "夢境地圖", "現實地圖" };

        public MAP_TYPE space = MAP_TYPE.NO_MAP;
        public DISP disp = DISP.ABOVE;

        public override void write(BinWriter io)
        {
            base.write(io);

            byte ver = 2;
            io.write(ver);

            io.write((byte)space);
            io.write((byte)disp);
        }

        public override void read(BinReader io)
        {
            base.read(io);

            byte ver = 0;
            io.read(out ver);
            // Older data lacks these fields: version 0 keeps both defaults, and version 1 reads
            // only space.
            if (ver >= 1)
            {
                space = (MAP_TYPE)io.readByte();
            }
            if (ver >= 2)
            {
                disp = (DISP)io.readByte();
            }
            ver++;
        }

        public override void makeGUI()
        {
            base.makeGUI();

            space = (MAP_TYPE)ED_GUI.Popup((int)space, vSpaceStr, 120);
            disp = (DISP)ED_GUI.Popup((int)disp, vDispStr, 120);
        }
    }
}
