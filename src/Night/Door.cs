/*
 * Holds the link data for a door placed in a stage: how it is triggered, which sound it uses, and
 * the stage and door it leads to. Its work does nothing per frame. write and read store these
 * fields after the base data in a fixed order, and the size saved in the file is kept as defSize.
 */
using Talribex.IO;
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Physic;

namespace Night
{
    // 門: 主角站在門前按上(或碰到)就進入連結的關卡與門
    public class Door : StageObj
    {
        public enum SUB
        {
            TALK, TOUCH
        }

        public enum DOOR_SOUND
        {
            NORMAL, ELECTRIC_GENERATOR, WALK_STEP
        }

        public SUB sub = SUB.TALK;
        public DOOR_SOUND doorSound = DOOR_SOUND.NORMAL;
        public string linkStageName = "";
        public string linkDoorName = "";
        public bool bNoEnter;

        public Door()
        {
            size = new Point(2, 3);
            gravityScale = 0;
            softBlock = PhysicObj.SOFT_BLOCK.NO;
            bUseInput = false;
        }

        /// <summary>
        /// The point on the door's top edge above pos; for example, pos (5, 1) with the default
        /// size (2, 3) gives (5, 4).
        /// </summary>
        public Point topPos { get { return new Point(pos.x, pos.y + size.y); } }

        public override void work(StageInfo info)
        {
        }

        public override void write(BinWriter io)
        {
            base.write(io);
            // The field order here must match read exactly, and both enums are written as single
            // bytes.
            byte ver = 0;
            io.write(ver);
            io.write((byte)sub);
            io.write((byte)doorSound);
            io.write(linkStageName);
            io.write(linkDoorName);
            io.write(bNoEnter);
            size.write(io);
        }

        public override void read(BinReader io)
        {
            base.read(io);
            byte ver;
            io.read(out ver);
            sub = (SUB)io.readByte();
            doorSound = (DOOR_SOUND)io.readByte();
            io.read(out linkStageName);
            io.read(out linkDoorName);
            io.read(out bNoEnter);
            size.read(io);
            defSize = size;     // reset (loadAniFile) 設回 defSize: 保留檔案裡的大小
        }
    }
}
