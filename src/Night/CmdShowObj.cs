/*
 * Script command that changes how a named stage object is displayed and continues at once. Names
 * without a '.' are prefixed with the current stage ID, so display settings are keyed by stage and
 * name. "yes" enables display; "no" closes any auto dialog for the name, disables display and
 * disables a matching stage object; "stage" and "far" register hide rules with objDisplayMan. Any
 * other text changes nothing.
 */
using Talribex.SideScroller;
using Talribex.Script;
using Talribex.IO;
using Talribex.Geometry;
using Talribex.Time;

namespace Night {
    public class CmdShowObj : ScriptCmd {
        public CmdShowObj() {
            addParamStr("物件名稱");
            addParamStr("yes/no/stage/far");
        }

        // for edit 
        public override Point getBoxSize() {
            return new Point(140, 20);
        }
        public override void preWork(ScriptEvent se, VarTable localVT) {
            string goName = getParamStr(0);
            // E.g. "door" in a stage whose ID is 3 becomes "3.door", while "5.door" is used as
            // given.
            if( goName.IndexOf('.') < 0 ) {
                goName = Game.theOne.curStage.baseData.stageID +"."+ goName;
            }
            string param1 = getParamStr(1);
            if (param1 == "yes") {
                Game.theOne.curStage.objDisplayMan.enableDisplay(goName, true);
            } else if (param1 == "no") {
                // The dialog is closed before display is turned off, and the object lookup below
                // uses the same prefixed name.
                GameUI.theOne.closeAutoDialog(goName);
                Game.theOne.curStage.objDisplayMan.enableDisplay(goName, false);
                StageObj stageObj = Game.theOne.curStage.getObjInName(goName);
                if (stageObj != null) {
                    stageObj.enable(false);
                }
            } else if (param1 == "stage") {
                Game.theOne.curStage.objDisplayMan.setLeaveStageHide(goName);
            } else if (param1 == "far") {
                Game.theOne.curStage.objDisplayMan.setFarHide(goName);
            }
            se.beginCmd(nextCmd, localVT);
        }

        public override void work(ScriptEvent se, VarTable localVT) {
        }

        public override string getInfo() {
            string goName = getParamStr(0);
            string param1 = getParamStr(1);
            // Only "yes" reads as shown; "no", "stage" and "far" all get the hidden label.
            if (param1 == "yes") {
                return goName + " : 顯示";
            }
            return goName + " : 隱藏 ";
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
