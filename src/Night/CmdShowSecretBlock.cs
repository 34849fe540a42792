/*
 * Script command that shows or hides a secret area on the map window by name and continues at
 * once. The second parameter must be exactly "顯示" or "隱藏"; any other value changes nothing, but
 * the script still advances.
 */
using UnityEngine;
using Talribex.Geometry;
using Talribex.Script;
using Talribex.IO;

namespace Night {
    public class CmdShowSecretBlock : ScriptCmd {
        public CmdShowSecretBlock() {
            // The first parameter names the map GameObject passed to showSecretArea.
            addParamStr("地圖GameObject名稱");
            addParamStr("顯示/隱藏");
        }

        // for edit 
        public override Point getBoxSize() {
            return new Point(140, 20);
        }
        public override void preWork(ScriptEvent se, VarTable localVT) {
            string goName = getParamStr(0);
            
            string actionType = getParamStr(1);
            switch( actionType ) {
                case "顯示":
                    GameUI.theOne.mapWnd.showSecretArea( goName, true );
                    break;
                case "隱藏":
                    GameUI.theOne.mapWnd.showSecretArea( goName, false );
                    break;
            }
            se.beginCmd(nextCmd, localVT);
        }

        public override void work(ScriptEvent se, VarTable localVT) {
        }

        public override string getInfo() {
            string goName = getParamStr(0);
            string action = getParamStr(1);
            // The editor text is the name and the action joined with no separator, e.g. "area1"
            // with "顯示" gives "area1顯示".
            return goName + action;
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
