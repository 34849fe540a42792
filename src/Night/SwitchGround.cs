/*
 * A floor switch that is on only while the stage's main object stands on ground or an object and
 * overlaps the switch's rectangle. The state is recomputed every frame in afterWork, and
 * isComplete reports it.
 */
using Talribex.IO;
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Physic;

namespace Night
{
    // 地板開關: 主角站在上面時打開
    public class SwitchGround : StageObj
    {
        public bool bOn;

        public SwitchGround()
        {
            // Defaults to a 2 by 0.5 plate; read replaces this size with the one stored in the
            // level file.
            size = new Point(2, 0.5f);
            gravityScale = 0;
            softBlock = PhysicObj.SOFT_BLOCK.NO;
            bUseInput = false;
        }

        public override bool isComplete() { return bOn; }

        public override void reset()
        {
            base.reset();
            bOn = false;
        }

        /// <summary>
        /// There is no per-frame logic here; bOn is set in afterWork.
        /// </summary>
        public override void work(StageInfo info)
        {
        }

        public override void afterWork(StageInfo info)
        {
            Talribex.SideScroller.StageObj mainObj = info.stage.getMainObj();
            // bOn is not latched: it drops to false as soon as the main object leaves, leaves the
            // ground or is null.
            bOn = mainObj != null && mainObj.bOnGroundOrObj && mainObj.rect.isOverlap(rect);
        }

        public override void write(BinWriter io)
        {
            base.write(io);
            byte ver = 0;
            io.write(ver);
            size.write(io);
        }

        public override void read(BinReader io)
        {
            base.read(io);
            byte ver;
            io.read(out ver);
            // Fields are read in the same order write writes them: base data, then the version
            // byte, then the size.
            size.read(io);
            defSize = size;     // reset (loadAniFile) 設回 defSize: 保留檔案裡的大小
        }
    }
}
