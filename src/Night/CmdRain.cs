/*
 * Script command that shows or hides the stage layer object named "Rainy_effect" and continues at
 * once.
 */
using Talribex.SideScroller;
using Talribex.Script;
using Talribex.IO;
using Talribex.Geometry;

namespace Night {
    public class CmdRain : ScriptCmd {
        public CmdRain() {
            // Integer switch, default 1; any nonzero value shows the rain and 0 hides it.
            addParamInt(1);
        }
        // for edit 
        public override Point getBoxSize() {
            return new Point(140, 20);
        }
        public override void preWork(ScriptEvent se, VarTable localVT) {
            int param = getParamInt(0);
            Game.theOne.curStage.layerMan.showGameObject("Rainy_effect",
                param != 0 );
            se.beginCmd(nextCmd, localVT);
        }

        public override void work(ScriptEvent se, VarTable localVT) {
        }

        public override string getInfo() {
            int param = getParamInt(0);
            // The editor text shows the raw integer, e.g. "下雨 : 1", not a yes/no word, so a value
            // such as 2 also means shown.
            return "下雨 : " + param;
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
