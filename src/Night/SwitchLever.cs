/*
 * A lever that turns on when an overlap reaches it. If maxRestoreTime is positive, it turns itself
 * off again after that many seconds. turnOn arms restoreClock, and work advances the clock only
 * while the lever is on. bOn goes into save data, while maxRestoreTime comes from the level file.
 */
using Talribex.IO;
using Talribex.Time;
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Physic;

namespace Night
{
    // 拉桿: 被主角打到就打開, maxRestoreTime 秒後自己恢復 (0 = 不恢復)
    public class SwitchLever : StageObj
    {
        public float maxRestoreTime;
        public bool bOn;
        Clock restoreClock = new Clock(0);

        public SwitchLever()
        {
            size = new Point(1, 2);
            gravityScale = 0;
            softBlock = PhysicObj.SOFT_BLOCK.NO;
            bUseInput = false;
            // Registers for passive overlaps from the OVERLAP_BIT_MONSTER group; onPassiveOverlap
            // is what turns the lever on.
            queryPassiveOverlap(OVERLAP_BIT_MONSTER);
        }

        public override bool isComplete() { return bOn; }

        public void turnOn()
        {
            bOn = true;
            restoreClock.set(maxRestoreTime);
            restoreClock.restart();
        }

        public override void onPassiveOverlap(Talribex.ActSystem.AE_Overlap aeop, object activeObj, object passiveObj)
        {
            // Overlaps while the lever is already on are ignored, so repeated hits do not restart
            // the restore timer.
            if (!bOn)
                turnOn();
        }

        public override void reset()
        {
            base.reset();
            bOn = false;
        }

        public override void work(StageInfo info)
        {
            // With maxRestoreTime 0 or less the lever stays on until reset. With 2, it turns off
            // once 2 seconds of timePass have gone by after turnOn.
            if (!bOn || maxRestoreTime <= 0)
                return;
            restoreClock.work(info.timeInfo.timePass);
            if (restoreClock.bEnd)
                bOn = false;
        }

        public override void write(BinWriter io)
        {
            base.write(io);
            byte ver = 0;
            io.write(ver);
            io.write(maxRestoreTime);
        }

        public override void read(BinReader io)
        {
            base.read(io);
            byte ver;
            io.read(out ver);
            io.read(out maxRestoreTime);
        }

        public override void writeSave(BinWriter io)
        {
            base.writeSave(io);
            io.write(bOn);
        }

        public override void readSave(BinReader io)
        {
            base.readSave(io);
            // Reads in the same order writeSave writes: base save data, then bOn.
            io.read(out bOn);
        }
    }
}
