/*
 * Script command that starts a camera shake on the current stage and continues at once, without
 * waiting for the shake to end.
 */
using Talribex.Sound;
using Talribex.Script;
using Talribex.Effect;
using Talribex.SideScroller;
using Talribex.IO;
using Talribex;
using Talribex.Geometry;
using Talribex.Time;
using UnityEngine;

namespace Night
{
    public class CmdShake : ScriptCmd
    {
        public CmdShake()
        {
            // The shake type is an integer, default 3, cast to SHAKE in preWork; the float that
            // follows, default 1, is passed along with it.
            addParamInt(3);
            addParamFloat(1);
        }
        // for edit 
        public override Point getBoxSize()
        {
            return new Point(140, 20);
        }
        public override void preWork(ScriptEvent se, VarTable localVT)
        {
            int type = getParamInt(0);
            float param = getParamFloat(1);
            // The integer is cast straight to SHAKE, so it must match a member of that enum to
            // name a known shake.
            Game.theOne.curStage.camera.beginShake((SHAKE)type, param);
            se.beginCmd(nextCmd, localVT);
        }

        public override void work(ScriptEvent se, VarTable localVT)
        {
        }

        public override string getInfo()
        {
            // The editor text shows the raw type number, e.g. "震動:3".
            return "震動:" + getParamInt(0);
        }


        // 存檔
        override public void write(BinWriter io)
        {
            base.write(io);
            byte reserve = 0;
            io.write(reserve);
        }

        // 讀檔 
        override public void read(BinReader io)
        {
            base.read(io);
            byte reserve;
            io.read(out reserve);
        }
    }

} // namespace Night
