/*
 * Script command that swaps the skin, standing animation and interaction animation of a named NPC,
 * then continues at once. A missing object is logged and skipped. An object that is found but is
 * not an NPC is left unchanged. Every path starts the next command within preWork.
 */
using Talribex.SideScroller;
using Talribex.Time;
using Talribex.Script;
using Talribex.IO;
using Talribex.Geometry;

namespace Night {
    public class CmdSetNPCAni : ScriptCmd {

        /// <summary>
        /// Parameter order: NPC name, skin name, standing animation, interaction animation, read
        /// back by indexes 0 to 3 in preWork.
        /// </summary>
        public CmdSetNPCAni() {
            addParamStr("NPC名稱");
            addParamStr("skin名稱");
            addParamStr("站立動畫");
            addParamStr("互動動畫");
        }
        // for edit 
        public override Point getBoxSize() {
            return new Point(140, 20);
        }

        Clock waitClock = new Clock(1);
        public override void preWork(ScriptEvent se, VarTable localVT) {
            string param0 = getParamStr(0);
            StageObj so = Game.theOne.curStage.getObjInName(param0);
            // The log line carries the name that was not found, and the script still advances so
            // it does not stall here.
            if( so == null ) {
                UnityEngine.Debug.Log("CmdSetNPCAni fail : " + param0);
                se.beginCmd(nextCmd, localVT);
                return;
            }

            string skinName = getParamStr(1);
            string stayAni = getParamStr(2);
            string actAni = getParamStr(3);

            if (so is NPC) {
                (so as NPC).setSkinAni( skinName, stayAni, actAni);
            }
            se.beginCmd(nextCmd, localVT);
        }

        public override void work(ScriptEvent se, VarTable localVT) {
        }


        public override string getInfo() {
            string param0 = getParamStr(0);
            // 要顯示的內容 
            return "設定NPC動畫 : " + param0;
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
