/*
 * Script command that pauses the script for a number of seconds. preWork loads the countdown from
 * the float parameter, and work subtracts Unity's frame time until the countdown reaches zero.
 */
using Talribex.SideScroller;
using Talribex.Script;
using Talribex.IO;
using Talribex.Geometry;

namespace Night {
    public class CmdTime : ScriptCmd {
        public CmdTime() {
            addParamFloat(3);
        }
        // for edit 
        public override Point getBoxSize() {
            return new Point(140, 20);
        }
        /// <summary>
        /// Seconds left; reset by every preWork, so a rerun starts from the full time.
        /// </summary>
        float leftTime = 3;
        public override void preWork(ScriptEvent se, VarTable localVT) {
            leftTime = getParamFloat(0);
        }

        public override void work(ScriptEvent se, VarTable localVT) {
            leftTime -= UnityEngine.Time.deltaTime;
            // Uses <= so a parameter of 0 or less advances on the first work frame; e.g. 0.05 at
            // 0.02 s per frame goes 0.03, 0.01, -0.01 and advances on the third frame.
            if( leftTime <= 0) {
                se.beginCmd(nextCmd, localVT);
            }
        }

        public override string getInfo() {
            float param0 = getParamFloat(0);
            return "等待 : " + param0 + " 秒";
        }


        // 存檔
        override public void write(BinWriter io) {
            base.write(io);
            byte reserve = 0;
            io.write(reserve);
        }

        // 讀檔 
        override public void read(BinReader io) {
            base.read(io);
            byte reserve;
            io.read(out reserve);
        }
    }

} // namespace Night
