/*
 * Script command that shows or hides stage layer objects and continues at once. The second
 * parameter picks the action: "yes_duplicate" calls showGameObjectDuplicate, "yes" and "no" show
 * or hide the named object, and any other text is read as a quest variable reference whose string
 * value decides each object in turn.
 */
using Talribex.SideScroller;
using Talribex.Script;
using Talribex.IO;
using Talribex.Geometry;

namespace Night {
    public class CmdShowLayerObj : ScriptCmd {
        public CmdShowLayerObj() {
            addParamStr("layer物件名稱");
            addParamStr("yes/no/yes_duplicate/變數名稱(YN...)");
        }
        // for edit 
        public override Point getBoxSize() {
            return new Point(140, 20);
        }
        public override void preWork(ScriptEvent se, VarTable localVT) {
            string goName = getParamStr(0);

            string param1 = getParamStr(1);

            if (param1 == "yes_duplicate") {
                Game.theOne.curStage.layerMan.showGameObjectDuplicate(goName);
            } else if (param1 == "yes") {
                Game.theOne.curStage.layerMan.showGameObject(goName, true);
            } else if (param1 == "no") {
                Game.theOne.curStage.layerMan.showGameObject(goName, false);
            } else {
                // 透過變數控制 (多個gameObj) 
                string[] vName = goName.Split(',');
                // The reference is split at '.', so element 0 names the quest and element 1 the
                // variable inside its varTable, e.g. "q1.doors".
                string[] varName = param1.Split('.');
                string varInt = ScriptVM.questTable.getQuest(varName[0]).varTable.getVarString(varName[1]);
                vName = goName.Split(',');
                // Character i of the variable's string controls the i-th comma-separated object
                // name: 'Y' shows it and any other character hides it, so "a,b,c" with "YNY" shows
                // a and c and hides b.
                for (int i = 0; i < varInt.Length; i++) {
                    Game.theOne.curStage.layerMan.showGameObject(vName[i], varInt[i] == 'Y');
                }
            }

            se.beginCmd(nextCmd, localVT);
        }

        public override void work(ScriptEvent se, VarTable localVT) {
        }

        public override string getInfo() {
            string goName = getParamStr(0);

            string param1 = getParamStr(1);
            // Only the two showing actions read as shown; "no" and any variable-driven setting are
            // labelled hidden.
            if (param1 == "yes" || param1 == "yes_duplicate") {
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
