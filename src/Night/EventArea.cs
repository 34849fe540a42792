/*
 * Runs the object's script events 進入 and 離開 when the main object's rect starts or stops
 * overlapping this area, checked in afterWork on every frame. The last state is kept in
 * bMainObjIn, which reset clears, so a main object already inside after a reset triggers 進入 again.
 * The area's size is saved and loaded with the object.
 */
using Talribex.IO;
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Physic;

namespace Night
{
    // 事件區: 主角進入/離開範圍時執行自己的 script 事件
    public class EventArea : StageObj
    {
        public const string EVENT_ENTER = "進入";
        public const string EVENT_LEAVE = "離開";

        bool bMainObjIn;

        public EventArea()
        {
            size = new Point(4, 4);
            gravityScale = 0;
            softBlock = PhysicObj.SOFT_BLOCK.NO;
            bUseInput = false;
        }

        public override void reset()
        {
            base.reset();
            bMainObjIn = false;
        }

        public override void work(StageInfo info)
        {
        }

        public override void afterWork(StageInfo info)
        {
            Talribex.SideScroller.StageObj mainObj = info.stage.getMainObj();
            // With no main object the stored state is left as it is, so no leave event fires.
            if (mainObj == null)
                return;
            bool bIn = mainObj.rect.isOverlap(rect);
            // Only a change of state runs a script, so standing inside the area fires 進入 once
            // rather than every frame.
            if (bIn != bMainObjIn)
            {
                bMainObjIn = bIn;
                beginScript(bIn ? EVENT_ENTER : EVENT_LEAVE);
            }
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
            size.read(io);
            // read must consume the same fields, in the same order, that write produced.
            defSize = size;     // reset (loadAniFile) 設回 defSize: 保留檔案裡的大小
        }
    }
}
